/*
 * Supplies a minimal base form with no controls that closes on Escape, using KeyPreview so the key
 * is seen while a child has focus, and takes its icon from the application configuration when it
 * is constructed.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLix.Model.Properties;
using System.Resources;

namespace RallaLix.Model.utils.UI
{
  public class BaseWindow : Form
  {
    private Container components;

    #region public

    public BaseWindow()
    {
      InitializeComponent();
      LoadResources();
    }

    #endregion
    ~BaseWindow()
    {
      Dispose( false );
    }

    protected override void Dispose(bool disposing)
    {
      if( disposing && components != null )
        components.Dispose();
      
      base.Dispose( disposing );
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      switch ( (int)e.KeyChar )
      {
        case 27:
          Close();
          break;
      }
    }

	  private void InitializeComponent()
	  {
      	  ResourceManager resources = new System.Resources.ResourceManager(typeof(BaseWindow));
	  	  this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
	  	  this.ClientSize = new System.Drawing.Size(292, 266);
	  	  KeyPreview = true;
	  	  this.Name = "BaseWindow";
	  }

    private void LoadResources()
    {
      // Configuration.Instance is used without a null check, so it must be set before any
      // BaseWindow is created.
      Icon = Configuration.Instance.GetIconNewSize(NorvaLor.Resources.logged, Settings.Default.LOGGEDIN_ICON_16);
    }

  }
}
