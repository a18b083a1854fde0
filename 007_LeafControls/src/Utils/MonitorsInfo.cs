using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Leaf.Controls.Utils
{
  #region Public
  #region structs local

  /// <summary>
  /// Информация о мониторе
  /// </summary>
  public struct MonitorInfo
  {
    /// <summary>
    /// The fields are marshalled in declaration order to GetMonitorInfo, so their order must stay
    /// size, monitor, work, flags.
    /// </summary>
    private const uint MONITORINFOF_PRIMARY = 1;

    public uint size;
    public Rect monitor;
    public Rect work;
    public uint flags;

    /// <summary>
    /// Возвращает true если это системный монитор
    /// </summary>
    public bool IsPrimary { get { return flags == MONITORINFOF_PRIMARY; } }
  }
  #endregion

  /// <summary>
  /// Инфорация о мониторах
  /// </summary>
  public class MonitorsInfo : IDisposable{
    protected List<MonitorInfo> monitors;

    #region LocalMethods
    [DllImport("user32.dll")]
    static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumDelegate lpfnEnum, IntPtr dwData);

    [DllImport("user32.dll")]
    static extern bool GetMonitorInfo(IntPtr hmon, ref MonitorInfo mi);
    #endregion

    /// <summary>
    /// Конструктор класса по умолчанию
    /// </summary>
    public MonitorsInfo(){
      monitors = new List<MonitorInfo>();
    }

    /// <summary>
    /// Деструктор класса
    /// </summary>
    ~MonitorsInfo(){
      Dispose();
    }

    /// <summary>
    /// Собирает сведения об очередном мониторе при перечислении
    /// </summary>
    /// <param name="hMonitor"></param>
    /// <param name="hdcMonitor"></param>
    /// <param name="lprcMonitor"></param>
    /// <param name="dwData"></param>
    /// <returns></returns>
    protected bool MonitorEnum(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData){
      MonitorInfo mi = new MonitorInfo();
      // size must hold the structure's byte size before GetMonitorInfo is called.
      mi.size = (uint) Marshal.SizeOf(mi);
      bool success = GetMonitorInfo(hMonitor, ref mi);
      // The entry is added even when GetMonitorInfo fails; returning false stops the enumeration.
      monitors.Add(mi);
      return (success);
    }

    /// <summary>
    /// Возвращает список мониторов
    /// </summary>
    /// <returns></returns>
    public List<MonitorInfo> GetMonitors()
    {
      MonitorEnumDelegate Monitor_Enum_Delegate = new MonitorEnumDelegate(this.MonitorEnum);
      // Entries accumulate: a second call appends every monitor again unless Dispose emptied the
      // list first. The list returned is the internal one, not a copy.
      EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, Monitor_Enum_Delegate, IntPtr.Zero);
      return monitors;
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    public void Dispose()
    {
        // Only empties the list; no native handles are kept.
        monitors.Clear();
    }

    /// <summary>
    /// Метод делегата вызывается для каждого монитора при перечислении
    /// </summary>
    protected delegate bool MonitorEnumDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref Rect lprcMonitor, IntPtr dwData);
  }
  #endregion Public
}
