/*
 * A panel that lays out a row of equally sized picture boxes with a message label beneath them. A
 * 300 ms timer animates the row by flipping one image per tick between its enabled and disabled
 * bitmaps, moving left to right and wrapping. imageList and pboxList are parallel lists: entry i
 * of one belongs with entry i of the other. AppendImage adds to both together and then recomputes
 * the layout.
 */
using System;
using System.Collections;
using System.Drawing;

namespace Leaf.Controls.Utils
{
  /// <summary>
  /// Provides a customized progress bar with a textual and iconic progress representation.
  /// The control is a simple panel containing n-number of state images and a state label.
  /// It supports animation in that the enabled images pulsate from left to right in a cyclic pattern.
  /// </summary>
  public class ImageProgressBar : System.Windows.Forms.Panel
  {
    /// <summary>
    /// This is the horizontal gap before the first image, between images and after the last. It is
    /// also the label's left offset.
    /// </summary>
    const int kHorizontalPad = 30;
    const int kVerticalPad = 15;

    /// <summary>
    /// This holds the ProgressBarImage objects. Index i matches the picture box at index i in
    /// pboxList.
    /// </summary>
    ArrayList imageList;
    ArrayList pboxList;
    System.Windows.Forms.Label lblMessage;

    System.Windows.Forms.Timer flashTimer;
    /// <summary>
    /// Index of the next image to flip. It wraps to 0 once it reaches the image count.
    /// </summary>
    int tickIndex;
    bool running;

    public ImageProgressBar()
    {
      Initialize();
    }

    protected override void Dispose(bool disposing)
    {
      // The timer is disabled before it is disposed so no tick runs against a disposed control.
      if (disposing && flashTimer != null)
      {
        flashTimer.Enabled = false;
        flashTimer.Dispose();
      }
      base.Dispose(disposing);
    }

    void Initialize()
    {
      imageList = new ArrayList();
      pboxList = new ArrayList();

      Name = "ImageProgressBar";
      Size = new System.Drawing.Size(275, 100);
      TabStop = false;
      BackColor = System.Drawing.Color.Transparent;

      lblMessage = new System.Windows.Forms.Label();
      lblMessage.Name = "Message";
      lblMessage.Size = new System.Drawing.Size(Width - 10, 23);
      // The label starts at the bottom of the default 275x100 panel: y = 100 - 23 - 1 = 76, width
      // 265. UpdateLayout repositions it once images exist.
      lblMessage.Location = new System.Drawing.Point(5, Height - lblMessage.Height - 1);
      lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif",
                                                  9.0F, System.Drawing.FontStyle.Regular,
                                                  System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      lblMessage.TabStop = false;
      lblMessage.Text = "";
      Controls.Add(lblMessage);

      flashTimer = new System.Windows.Forms.Timer();
      flashTimer.Interval = 300;
      flashTimer.Tick += new System.EventHandler(flashTimer_Tick);

      tickIndex = 0;
    }

    public string Message
    {
      get { return lblMessage.Text; }
      set { lblMessage.Text = value; }
    }

    public void AppendImage(ProgressBarImage image)
    {
      if (image == null)
        throw new ArgumentNullException("image",
                                        "You must specify a valid StatusBarImage object");
      // All images must share one size, because the layout takes width and height from the first
      // picture box only.
      if (!VerifyImageSize(image.Size))
        throw new ArgumentException("Image size not consistent with current images", "image");

      imageList.Add(image);

      System.Windows.Forms.PictureBox pNew = new System.Windows.Forms.PictureBox();
      // New images start out showing their disabled bitmap.
      pNew.Image = image.DisabledImage;
      pNew.Size = image.Size;
      pNew.BackColor = System.Drawing.Color.Transparent;
      pNew.TabStop = false;
      pboxList.Add(pNew);

      Controls.Add(pNew);

      UpdateLayout();
    }

    public bool Running { get { return running; } }

    public void Start()
    {
      flashTimer.Enabled = true;
      running = true;
    }

    public void Stop()
    {
      // Stopping clears the message, rewinds to the first image and returns every box to its
      // disabled bitmap. The next Start therefore begins from a blank row.
      flashTimer.Enabled = false;
      Message = "";
      tickIndex = 0;

      for (int i = 0; i < pboxList.Count; i++)
        EnableImage(i, false);
      running = false;
    }

    private void flashTimer_Tick(object sender, System.EventArgs e)
    {
      // The wrap is checked before indexing. With 3 images the ticks flip indices 0, 1, 2, 0, 1, 2
      // and so on. The first pass lights each image in turn and the second pass turns them off
      // again.
      if (tickIndex == pboxList.Count)
        tickIndex = 0;

      ProgressBarImage img = imageList[tickIndex] as ProgressBarImage;
      System.Windows.Forms.PictureBox box = pboxList[tickIndex] as System.Windows.Forms.PictureBox;

      // If the box currently shows the disabled bitmap it switches to the enabled one, and
      // otherwise back to disabled.
      EnableImage(tickIndex, box.Image.Equals(img.DisabledImage));
      // Refresh repaints immediately instead of waiting for the next paint message.
      Refresh();

      ++tickIndex;
    }

    private void EnableImage(int index, bool enable)
    {
      ProgressBarImage pbImage = imageList[index] as ProgressBarImage;
      System.Windows.Forms.PictureBox box = pboxList[index] as System.Windows.Forms.PictureBox;

      box.Image = enable ? pbImage.EnabledImage : pbImage.DisabledImage;
    }

    private bool VerifyImageSize(Size imgSize)
    {
      // The first image is always accepted, and later ones are compared against it.
      if (imageList.Count == 0)
        return true;
      ProgressBarImage img = imageList[0] as ProgressBarImage;
      return img.Size.Equals(imgSize);
    }

    // Helper functions

    private void UpdateLayout()
    {
      int recWidth = RecommendedWidth();
      int recHeight = RecommendedHeight();

      Size = new Size(recWidth, recHeight);
      // The label width leaves a margin of kHorizontalPad on each side. The label is placed flush
      // with the bottom of the panel.
      lblMessage.Size = new Size(recWidth - 60, lblMessage.Height);
      lblMessage.Location = new Point(kHorizontalPad, recHeight - lblMessage.Height);

      int curX = kHorizontalPad;
      int y = kVerticalPad;

      foreach (System.Windows.Forms.PictureBox pbox in pboxList)
      {
        pbox.Location = new Point(curX, y);
        // For example, with 16-pixel-wide images the boxes sit at x = 30, 76 and 122.
        curX = curX + kHorizontalPad + pbox.Width;
      }
    }

    private int RecommendedWidth()
    {
      if (pboxList.Count == 0)
        return 0;

      int n = pboxList.Count;
      int w = ((System.Windows.Forms.PictureBox)pboxList[0]).Size.Width;

      // For example, 3 images 16 wide give 3*16 + 3*30 + 30 = 168, so the last image ends at 138
      // with 30 pixels to spare.
      return (n * w) + (n * kHorizontalPad) + kHorizontalPad;
    }

    private int RecommendedHeight()
    {
      if (pboxList.Count == 0)
        return lblMessage.Height;

      int h = ((System.Windows.Forms.PictureBox)pboxList[0]).Size.Height;

      // For example, with 16-high images and a 23-high label this gives 16 + 15 + 23 = 54. The
      // image row starts at y = 15 and the label's top sits at y = 31.
      return h + kVerticalPad + lblMessage.Height;
    }
  }

  /// <summary>
  /// A pair of same-size bitmaps for one progress slot. Size reports the enabled bitmap, which the
  /// constructors force to match the disabled one.
  /// </summary>
  public class ProgressBarImage : System.IDisposable
  {
    System.Drawing.Bitmap enabledImage;
    System.Drawing.Bitmap disabledImage;

    public ProgressBarImage(System.Drawing.Bitmap enabled, System.Drawing.Bitmap disabled)
    {
      if (enabled == null)
        throw new System.ArgumentNullException("enabled", "You must supply a valid enabled image");
      if (disabled == null)
        throw new System.ArgumentNullException("disabled", "You must supply a valid disabled image");
      if (!enabled.Size.Equals(disabled.Size))
        throw new System.ArgumentException("Images must be have same dimensions");

      enabledImage = enabled;
      disabledImage = disabled;
    }

    /// <summary>
    /// Null names are rejected before any file is opened. Both files are loaded first and their
    /// sizes are compared afterwards.
    /// </summary>
    public ProgressBarImage(string enabled, string disabled)
    {
      if (enabled == null)
        throw new System.ArgumentNullException("enabled", "You must supply a valid enabled image name");
      if (disabled == null)
        throw new System.ArgumentNullException("disabled", "You must supply a valid disabled image name");

      // Note: Must realize object before aggregation
      System.Drawing.Bitmap enbImg = System.Drawing.Image.FromFile(enabled) as System.Drawing.Bitmap;
      System.Drawing.Bitmap disImg = System.Drawing.Image.FromFile(disabled) as System.Drawing.Bitmap;

      if (!enbImg.Size.Equals(disImg.Size))
        throw new System.ArgumentException("Images must be have same dimensions");

      enabledImage = enbImg;
      disabledImage = disImg;
    }

    /// <summary>
    /// This disposes both bitmaps. A progress bar whose boxes still display them must stop showing
    /// them first.
    /// </summary>
    public void Dispose()
    {
      enabledImage.Dispose();
      disabledImage.Dispose();
    }

    public System.Drawing.Bitmap EnabledImage { get { return enabledImage; } }

    public System.Drawing.Bitmap DisabledImage { get { return disabledImage; } }

    public System.Drawing.Size Size { get { return enabledImage.Size; } }
  }
}
