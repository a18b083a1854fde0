/*
 * Builds an ImageList for one of three icon sizes by loading image files whose names come from a
 * settings template formatted with an index. Each file is copied into a bitmap and added in order,
 * and loading stops at the first file that fails to load.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using NorvaLor.Properties;

namespace Leaf.Controls.Utils
{
  /// <summary>
  /// Summary description for AcclBarImageList.
  /// </summary>
  public abstract class AcclBarImageList
  {
    public enum ImgSize
    {
      e16x16,
      e24x24,
      e32x32
    }

    static readonly string IMG_16_TEMPL = Settings.Default.SMALL_ICONS;
    static readonly string IMG_24_TEMPL = Settings.Default.LARGE_ICONS;
    static readonly string IMG_32_TEMPL = Settings.Default.TITLE_ICONS;
    static readonly Size SZ_16 = new Size(16, 16);
    static readonly Size SZ_24 = new Size(24, 24);
    static readonly Size SZ_32 = new Size(32, 32);

    /// <summary>
    /// The loop runs i = 1 through 31, so at most 31 images are loaded.
    /// </summary>
    const int MAX_IMAGES = 32;

    public static ImageList Load(ImgSize size)
    {
      ImageList list = new ImageList();
      list.ColorDepth = ColorDepth.Depth32Bit;
      list.ImageSize = LookupSize(size);
      list.TransparentColor = Color.Transparent;

      Assembly assem = Assembly.GetExecutingAssembly();
      string template = LookupName(size);

      for (int i = 1; i < MAX_IMAGES; i++)
      {
        string name = string.Format(template, i);
        try
        {
          // The image is copied into a new Bitmap so the file-backed image can be disposed at
          // once, which frees the file.
          using (Image img = Image.FromFile(name))
          {
            Bitmap bm = new Bitmap(img);
            list.Images.Add(bm);
          }
        }
        catch
        {
          // Any exception, such as a missing or unreadable file, ends loading. If file 3 is
          // missing, files 4 and later are ignored even if present. If file 1 fails, the list is
          // empty.
          break;
        }
      }
      return list;
    }

    private static Size LookupSize(ImgSize size)
    {
      switch (size)
      {
        case ImgSize.e16x16: return SZ_16;
        case ImgSize.e24x24: return SZ_24;
        case ImgSize.e32x32: return SZ_32;
      }
      // This is reached only for a value outside the three enum members, for example an integer
      // cast to ImgSize.
      throw new Exception("this should never happen mofo");
    }

    private static string LookupName(ImgSize size)
    {
      switch (size)
      {
        case ImgSize.e16x16: return IMG_16_TEMPL;
        case ImgSize.e24x24: return IMG_24_TEMPL;
        case ImgSize.e32x32: return IMG_32_TEMPL;
      }
      throw new Exception("this should never happen mofo");
    }

    protected AcclBarImageList()
    {
    }
  }
}
