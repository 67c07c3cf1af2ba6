/*
 * Reads a CSV of image paths into an in-memory list, keeps only rows whose file exists and has an
 * image extension, and shows them ten at a time as cards stacked in a scrolling panel. LoadImages
 * fills _images, RenderPage rebuilds the cards for _currentPage, and UpdatePageLabel then syncs
 * the page text and button states. The Previous, Next and Delete actions change _currentPage
 * before calling RenderPage again. A right-click on a preview stores that PictureBox in
 * _selectedPictureBox, and the context-menu handlers read the ImageRecord from its Tag to delete,
 * copy, cut or open the folder. Each render disposes the old cards and clears that selection, so a
 * menu action only ever targets a card on the current page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ReaLTaiizor.Forms;

namespace ImageClassifierForm
{
    // Image viewer that loads images from a CSV file and allows previewing them in a grid with navigation.
    public class ImageViewer : LostForm
    {
        // Nullable because no image is selected initially.
        private PictureBox? _selectedPictureBox;

        /// <summary>
        /// Holds the tooltips for the three top buttons, but only the path-taking constructor sets
        /// its delays and texts.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();

        // List of loaded image records.
        private readonly List<ImageRecord> _images = new();

        // Current page index used for pagination.
        private int _currentPage;

        // Number of images displayed per page.
        private const int PageSize = 10;

        // Path of the currently loaded CSV file.
        private string _currentFilePath = string.Empty;

        /// <summary>
        ///     Default constructor for the image viewer form.
        ///     Initializes the UI components and updates the page label.
        /// </summary>
        public ImageViewer()
        {
            InitializeComponent();
            UpdatePageLabel();
        }

        // A custom tooltip that allows for better control over the behavior and appearance of tooltips associated with images.
        private readonly ToolTip _imageToolTip = new ToolTip
        {
            // Auto pop delay
            AutoPopDelay = 10000,

            // Delay before the tooltip appears
            InitialDelay = 300,

            // Delay before the tooltip reappears
            ReshowDelay = 100,

            // Tooltip is always shown
            ShowAlways = true,

            // Tooltip is a balloon tooltip
            IsBalloon = true,

            // Custom title for the tooltip
            ToolTipTitle = "Image Gallery"
        };

        /// <summary>
        /// The navigation buttons stay hidden until a load finds at least one image, and the path
        /// is kept as the dialog's starting location either way.
        /// </summary>
        public ImageViewer(string currentFilePath)
        {
            InitializeComponent();
            UpdatePageLabel();

            btnPrevious.Visible = false;
            btnNext.Visible = false;

            _currentFilePath = currentFilePath;
            // EndsWith here is case-sensitive, so a path ending in ".CSV" is not loaded at startup
            // but is still stored in _currentFilePath.
            if (currentFilePath.EndsWith(".csv"))
            {
                LoadImages();
            }

            _toolTip.AutoPopDelay = 5000; // Tooltip stays for 5 seconds
            _toolTip.InitialDelay = 400; // Tooltip shows after 0.4 seconds
            _toolTip.ReshowDelay = 100; // Tooltip reappears quickly when hovering again
            _toolTip.ShowAlways = true; // Tooltip is always shown
            _toolTip.SetToolTip(btnNext, "Go to the next page of images");
            _toolTip.SetToolTip(btnPrevious, "Go to the previous page of images");
            _toolTip.SetToolTip(btnLoadCsv, "Open the results image file");
        }

        // Lets the user pick a CSV file and loads its images.
        private void btnLoadCsv_Click(object sender, EventArgs e)
        {
            // Starts the dialog from the last loaded path, or from the one passed to the
            // constructor.
            openFileDialogCsv.InitialDirectory = _currentFilePath;
            // Cancelling leaves the current list, page and cards untouched.
            if (openFileDialogCsv.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // Clear images so that the next load is not appended to the current load
            _images.Clear();

            _currentFilePath = openFileDialogCsv.FileName;
            LoadImages();
        }

        // Loads image records from the selected CSV file and renders the first page.
        private void LoadImages()
        {
            try
            {
                // ReadLines reads lazily, so open and read errors surface inside the foreach and
                // land in the catch below.
                var lines = File.ReadLines(_currentFilePath);

                foreach (var line in lines)
                {
                    // Skip empty lines
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        continue;
                    }

                    // A plain split with no quote handling, so a comma inside quotes shifts the
                    // columns: `a.jpg,a,"x, y"` gives four parts, the description becomes `x` and
                    // the video path becomes `y`.
                    var parts = line.Split(',');

                    // Ensure the CSV line has enough columns: I want atleast 3 columns with the fourth being optional
                    if (parts.Length < 3)
                    {
                        continue;
                    }

                    // First is the filepath
                    var filePath = parts[0].Trim().Trim('"');

                    // Second is the filename
                    var fileName = parts[1].Trim().Trim('"');

                    // Third is the description
                    var description = parts[2].Trim().Trim('"');

                    // Fourth is the video path (optional)
                    string? videoPath = null;

                    // Only a row with exactly four parts gets a video path; a row with five or
                    // more parts keeps VideoPath null.
                    if (parts.Length == 4)
                    {
                        videoPath = parts[3].Trim().Trim('"');
                    }

                    // Skip header rows or nonsense CSV rows.
                    if (filePath.Equals("filepath", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Only load files that actually exist and have a file extension that suggests it's an image, otherwise skip it.
                    if (!File.Exists(filePath) || !IsImageFile(filePath))
                    {
                        continue;
                    }

                    // A blank name column falls back to the file's own name, so
                    // `C:\p\cat.png,,fluffy` gives FileName "cat.png"; existence is checked only
                    // here, at load time.
                    _images.Add(new ImageRecord
                    {
                        FilePath = filePath,
                        FileName = string.IsNullOrWhiteSpace(fileName)
                            ? Path.GetFileName(filePath)
                            : fileName,
                        Description = description,
                        VideoPath = videoPath
                    });
                }

                // Every load restarts at the first page, and RenderPage also drops any previous
                // right-click selection.
                _currentPage = 0;
                RenderPage();

                // Show page navigation only after successful CSV load and if there are images to show.
                if (_images.Count > 0)
                {
                    btnNext.Visible = true;
                    btnPrevious.Visible = true;
                    Refresh();
                }
                else
                {
                    lblPage.Text = "No images to display";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unreadable CSV, ends in this message, and rows added
                // before the failure stay in _images.
                MessageBox.Show(
                    "An error has occurred: " + ex.Message,
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            // Keeps _currentPage at zero or above; UpdatePageLabel also disables this button on
            // the first page.
            if (_currentPage <= 0)
            {
                return;
            }

            _currentPage--;
            RenderPage();
        }

        // Displays the next page of images if available and refreshes the layout.
        private void btnNext_Click(object sender, EventArgs e)
        {
            // If I +1 the page counter and that product is greater than or equal to the total number of images, stop so we don't show an empty page.
            if ((_currentPage + 1) * PageSize >= _images.Count)
            {
                // With 25 images on page 2, (2 + 1) * 10 = 30 ≥ 25, so the click is ignored; from
                // page 1, 20 < 25 lets it move to page 2, which shows images 20–24.
                return;
            }

            _currentPage++;
            RenderPage();
        }

        // Renders the current page of images into the flow panel.
        private void RenderPage()
        {
            // Layout is suspended until the ResumeLayout below, so the panel lays out once after
            // all cards are added rather than once per card.
            flowImages.SuspendLayout();
            // The removed cards are disposed with their previews and fonts, which their controls
            // don't dispose themselves.
            var oldCards = flowImages.Controls.Cast<Control>().ToList();
            // The snapshot above is needed because Clear empties the collection, and Clear removes
            // the cards without disposing them, hence the loop that follows.
            flowImages.Controls.Clear();
            foreach (var oldCard in oldCards)
            {
                foreach (Control child in oldCard.Controls)
                {
                    (child as PictureBox)?.Image?.Dispose();
                    // Each label's Font and each preview Bitmap were created per card in
                    // CreateImageCard, so freeing them here releases only what that card owned.
                    if (child is Label) child.Font.Dispose();
                }

                oldCard.Dispose();
            }
            // The old picture boxes are now disposed, so a kept reference would point the context
            // menu at a removed card; the next right-click sets it again.
            _selectedPictureBox = null; // Clear any selected pictureBox reference.

            // Top-down flow without wrapping stacks one card per row, and AutoScroll adds the
            // vertical scrollbar when a page is taller than the panel.
            flowImages.FlowDirection = FlowDirection.TopDown;
            flowImages.WrapContents = false;
            flowImages.AutoScroll = true;

            // For 25 images, page 2 skips 20 and takes the remaining 5; Take past the end simply
            // yields fewer items.
            var pageItems = _images
                .Skip(_currentPage * PageSize)
                .Take(PageSize)
                .ToList();

            foreach (var image in pageItems)
            {
                flowImages.Controls.Add(CreateImageCard(image));
            }

            flowImages.ResumeLayout();
            // Runs after the cards are built, so the label and the Enabled state of the buttons
            // match the new _currentPage.
            UpdatePageLabel();
        }

        // Creates a horizontal image card with the preview on the left and info on the right.
        private Panel CreateImageCard(ImageRecord image)
        {
            // Make the card nice and full-width
            var cardWidth = Math.Max(800, flowImages.ClientSize.Width - 45);

            // Card width is at least 800: a 1020-pixel client width gives 1020 − 45 = 975, while a
            // narrower panel still gets 800, and the width is fixed until the next render.
            var card = new Panel
            {
                Width = cardWidth,
                Height = 260,
                Margin = new Padding(8),
                BackColor = Color.FromArgb(32, 34, 45)
            };

            // Tag carries the record so GetSelectedImage can map a right-clicked box back to its
            // file, and every card shares the same context menu.
            var pictureBox = new PictureBox
            {
                Width = 220,
                Height = 220,
                Left = 15,
                Top = 20,
                SizeMode = PictureBoxSizeMode.Zoom,
                BackColor = Color.Black,
                Tag = image,
                ContextMenuStrip = contextMenuImage
            };

            // A right-click raises MouseDown before the shared menu opens, so the selection is
            // already set when a menu item handler runs.
            pictureBox.MouseDown += pictureBox_MouseDown;

            _imageToolTip.SetToolTip(
                pictureBox,
                image.FileName + Environment.NewLine +
                Environment.NewLine +
                image.Description);

            try
            {
                // The .webp test uses the file's own path, not the name column, which the CSV
                // may give its own text.
                if (image.FilePath.ToLower().EndsWith(".webp"))
                {
                    // The converted image comes from a BMP re-encode, so it carries no orientation
                    // property and FixImageOrientation leaves it as it is.
                    using var tempImage = ConvertWebPToSystemDrawingImage(image.FilePath);

                    // The rotation happens in place on tempImage, which is why the returned value
                    // is not used.
                    FixImageOrientation(tempImage);

                    // The copy owns its own pixels, so the preview survives tempImage being
                    // disposed at the end of this block.
                    pictureBox.Image = new Bitmap(tempImage);
                }
                else
                {
                    // Reading through a stream that closes at the end of this block, rather than
                    // Image.FromFile, releases the file handle, so delete and cut can act on a
                    // file that is on screen.
                    using var stream =
                        new FileStream(image.FilePath, FileMode.Open, FileAccess.Read);

                    using var tempImage = Image.FromStream(stream);

                    FixImageOrientation(tempImage);

                    // Image.FromStream needs its stream for the image's whole life, so the Bitmap
                    // copy is what lets both the stream and tempImage be disposed here.
                    pictureBox.Image = new Bitmap(tempImage);
                }
            }
            catch
            {
                // A file that IsImageFile accepts but the decoder cannot read, or one removed
                // since loading, leaves an empty black box while the name and description still
                // show.
                pictureBox.Image = null;
            }

            // Text starts at x = 255, to the right of the 15 + 220 preview plus a 20-pixel gap; a
            // width of card.Width − 280 ends it 25 pixels before the card's right edge.
            var nameLabel = new Label
            {
                Text = image.FileName,
                ForeColor = Color.White,
                Left = 255,
                Top = 35,
                Width = card.Width - 280,
                Height = 30,
                Font = new Font("Segoe UI", 11f, FontStyle.Bold),
                AutoEllipsis = true
            };

            // The description spans y = 75 to 225, leaving room for the video line at 230–250
            // inside the 260-pixel card.
            var descLabel = new Label
            {
                Text = image.Description,
                ForeColor = Color.Gainsboro,
                Left = 255,
                Top = 75,
                Width = card.Width - 280,
                Height = 150,
                Font = new Font("Segoe UI", 9f),
                AutoEllipsis = true
            };

            // The video line appears only when the CSV gave a non-blank fourth column.
            if (!string.IsNullOrWhiteSpace(image.VideoPath))
            {
                var videoLabel = new Label
                {
                    Text = "Video: " + image.VideoPath,
                    ForeColor = Color.LightBlue,
                    Left = 255,
                    Top = 230,
                    Width = card.Width - 280,
                    Height = 20,
                    Font = new Font("Segoe UI", 9f, FontStyle.Italic),
                    AutoEllipsis = true
                };

                card.Controls.Add(videoLabel);
            }

            card.Controls.Add(pictureBox);
            card.Controls.Add(nameLabel);
            card.Controls.Add(descLabel);

            return card;
        }

        // Stores which image was right-clicked so context menu actions know which file to use.
        private void pictureBox_MouseDown(object? sender, MouseEventArgs e)
        {
            // Only set the selected pictureBox when the right mouse button is clicked.
            // This way the context menu can know which image to act on.
            if (e.Button == MouseButtons.Right)
            {
                // Other buttons leave the selection alone, so a left-click does not change which
                // image the menu acts on.
                _selectedPictureBox = sender as PictureBox;
            }
        }

        // Gets the ImageRecord attached to the currently selected PictureBox.
        private ImageRecord? GetSelectedImage()
        {
            // Returns null when nothing has been right-clicked since the last render, and every
            // menu handler then returns without acting.
            return _selectedPictureBox?.Tag as ImageRecord;
        }

        // ===== Context Menu Actions =====

        private void deleteImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var image = GetSelectedImage();

            if (image == null)
            {
                return;
            }

            var confirm = MessageBox.Show(
                "Are you sure you want to delete this image?\n\n" + image.FilePath,
                "Confirm Delete",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);

            if (confirm != DialogResult.Yes)
            {
                return;
            }

            try
            {
                File.Delete(image.FilePath);

                // Removal comes only after Delete returns, so a failed delete leaves the list and
                // the page unchanged; List.Remove matches this exact instance, since ImageRecord
                // has no Equals override.
                _images.Remove(image);

                // Step back a page when the last image of the final page was removed.
                if (_currentPage > 0 && _currentPage * PageSize >= _images.Count)
                {
                    // With 21 images on page 2 showing only image 20, deleting it leaves 20, and 2
                    // * 10 = 20 ≥ 20 moves back to page 1, which shows images 10–19.
                    _currentPage--;
                }

                // The rebuild disposes the card that held _selectedPictureBox and clears it.
                RenderPage();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    "Could not delete image:\n\n" + ex.Message,
                    "Delete Failed",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        private void copyImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var image = GetSelectedImage();

            if (image == null)
            {
                return;
            }

            var files = new System.Collections.Specialized.StringCollection
            {
                image.FilePath
            };

            // Places the file's path as a file-drop list, not its pixels, so a paste elsewhere
            // receives the file itself.
            Clipboard.SetFileDropList(files);
        }

        private void cutImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var image = GetSelectedImage();

            if (image == null)
            {
                return;
            }

            var files = new System.Collections.Specialized.StringCollection
            {
                image.FilePath
            };

            // Unlike copy, the file list goes into a DataObject so a second format can travel with
            // it; the viewer's own list and cards are not changed here.
            var data = new DataObject();

            data.SetFileDropList(files);

            data.SetData(
                "Preferred DropEffect",
                new byte[] { 2, 0, 0, 0 });

            // Passing true keeps the data on the clipboard after this application exits.
            Clipboard.SetDataObject(data, true);
        }

        // Updates page label and controls

        private void UpdatePageLabel()
        {
            // The early return leaves both buttons' Enabled state as it was before the list became
            // empty.
            if (_images.Count < 1)
            {
                lblPage.Text = "No images to display";
                return;
            }

            // Total number of pages based on page size.
            var totalPages = Math.Max(1, (int)Math.Ceiling((double)_images.Count / PageSize));

            // Show current page relative to total number of pages.
            lblPage.Text = $"Page {_currentPage + 1} of {totalPages}";

            // Enable/disable buttons based on current page position.
            btnPrevious.Enabled = _currentPage > 0;
            // Uses the same test as btnNext_Click; with 25 images there are ceil(2.5) = 3 pages,
            // and page index 1 shows "Page 2 of 3" with both buttons enabled, since 20 < 25.
            btnNext.Enabled = (_currentPage + 1) * PageSize < _images.Count;
        }

        // Determines whether a file extension is a valid image type.
        private static bool IsImageFile(string path)
        {
            // The lowercase comparison accepts ".JPG" and similar forms, while a path with no
            // extension yields an empty string and is rejected.
            var extension = Path.GetExtension(path).ToLowerInvariant();

            return extension is
                ".jpg" or ".png" or ".bmp" or ".gif" or ".tif" or ".ico"
                or ".raw" or ".cr2" or ".nef" or ".arw" or ".dng" or ".svg"
                or ".jpeg" or ".jfif" or ".webp" or ".heic" or ".heif"
                or ".tiff" or ".avif";
        }

        // Fixes image orientation based on EXIF data,
        // especially useful for images taken with rotated cameras/phones.

        private static Image FixImageOrientation(Image image)
        {
            // 0x0112 is the EXIF Orientation tag, and an image without it is returned untouched.
            if (!image.PropertyIdList.Contains(0x0112))
            {
                return image;
            }

            var propItem = image.GetPropertyItem(0x0112);

            // Value 6, for example, maps to Rotate90FlipNone, which turns the image 90° clockwise,
            // and value 1 or any unknown value falls to the default of no change.
            var value = BitConverter.ToUInt16(propItem.Value, 0);

            var rotateFlip = value switch
            {
                2 => RotateFlipType.RotateNoneFlipX,
                3 => RotateFlipType.Rotate180FlipNone,
                4 => RotateFlipType.Rotate180FlipX,
                5 => RotateFlipType.Rotate90FlipX,
                6 => RotateFlipType.Rotate90FlipNone,
                7 => RotateFlipType.Rotate270FlipX,
                8 => RotateFlipType.Rotate270FlipNone,
                _ => RotateFlipType.RotateNoneFlipNone
            };

            if (rotateFlip != RotateFlipType.RotateNoneFlipNone)
            {
                image.RotateFlip(rotateFlip);
            }

            // The tag is removed after rotating, so a second call on the same image leaves it
            // alone; the same instance is returned, now changed in place.
            image.RemovePropertyItem(0x0112);

            return image;
        }

        public static System.Drawing.Image ConvertWebPToSystemDrawingImage(string webpFile)
        {
            // ImageSharp detects the format from the file's content and throws on unreadable data,
            // which the catch in CreateImageCard turns into an empty preview.
            using var sharpImage = SixLabors.ImageSharp.Image.Load(webpFile);
            using var stream = new MemoryStream();

            // Save to an in-memory stream as BMP so System.Drawing can read it
            sharpImage.Save(stream, new SixLabors.ImageSharp.Formats.Bmp.BmpEncoder());
            // Rewinding is needed because Save leaves the position at the end, where FromStream
            // would find nothing to read.
            stream.Position = 0;

            // Cloning prevents the preview from keeping the source stream alive after conversion
            using var previewImage = System.Drawing.Image.FromStream(stream);
            return new Bitmap(previewImage);
        }

        // Opens the folder containing the currently selected image.
        private void openFolderToolStripMenuItem_Click(
            object? sender,
            EventArgs e)
        {
            var image = GetSelectedImage();

            if (image == null)
            {
                return;
            }

            var folder = new FileInfo(image.FilePath).DirectoryName;

            // Directory.Exists returns false for a null folder, so this check also covers a path
            // with no directory part.
            if (!Directory.Exists(folder))
            {
                MessageBox.Show(
                    "Folder does not exist.");

                return;
            }

            // The folder is wrapped in quotes so a path with spaces reaches explorer.exe as one
            // argument.
            Process.Start(new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "\"" + folder + "\"",
                UseShellExecute = true
            });
        }

        // Cleans up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu created with it in InitializeComponent, and
            // base.Dispose then handles the form's child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        // Designer generated controls and layout.
        private IContainer components = null!;
        private ReaLTaiizor.Controls.Panel panelTop = null!;
        private FlowLayoutPanel flowImages = null!;
        private ReaLTaiizor.Controls.CyberButton btnLoadCsv = null!;
        private ReaLTaiizor.Controls.CyberButton btnPrevious = null!;
        private ReaLTaiizor.Controls.CyberButton btnNext = null!;
        private Label lblPage = null!;
        private ContextMenuStrip contextMenuImage = null!;
        private ToolStripMenuItem deleteImageToolStripMenuItem = null!;
        private ToolStripMenuItem copyImageToolStripMenuItem = null!;
        private ToolStripMenuItem cutImageToolStripMenuItem = null!;
        private OpenFileDialog openFileDialogCsv = null!;
        private ToolStripMenuItem openFolderToolStripMenuItem = null!;

        /// <summary>
        /// Both constructors call this before touching any control; it creates every field above
        /// and wires the Click handlers of the three buttons and four menu items.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(ImageViewer));
            panelTop = new ReaLTaiizor.Controls.Panel();
            btnLoadCsv = new ReaLTaiizor.Controls.CyberButton();
            btnPrevious = new ReaLTaiizor.Controls.CyberButton();
            btnNext = new ReaLTaiizor.Controls.CyberButton();
            lblPage = new Label();
            flowImages = new FlowLayoutPanel();
            contextMenuImage = new ContextMenuStrip(components);
            deleteImageToolStripMenuItem = new ToolStripMenuItem();
            copyImageToolStripMenuItem = new ToolStripMenuItem();
            cutImageToolStripMenuItem = new ToolStripMenuItem();
            openFolderToolStripMenuItem = new ToolStripMenuItem();
            openFileDialogCsv = new OpenFileDialog();
            panelTop.SuspendLayout();
            contextMenuImage.SuspendLayout();
            SuspendLayout();
            // 
            // panelTop
            // 
            panelTop.BackColor = Color.FromArgb(18, 18, 26);
            panelTop.Controls.Add(btnLoadCsv);
            panelTop.Controls.Add(btnPrevious);
            panelTop.Controls.Add(btnNext);
            panelTop.Controls.Add(lblPage);
            panelTop.Dock = DockStyle.Top;
            panelTop.EdgeColor = Color.FromArgb(32, 41, 50);
            panelTop.Location = new Point(2, 36);
            panelTop.Name = "panelTop";
            panelTop.Padding = new Padding(5);
            panelTop.Size = new Size(1020, 72);
            panelTop.SmoothingType = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            panelTop.TabIndex = 2;
            // 
            // btnLoadCsv
            // 
            btnLoadCsv.Alpha = 20;
            btnLoadCsv.BackColor = Color.Transparent;
            btnLoadCsv.Background = true;
            btnLoadCsv.Background_WidthPen = 4f;
            btnLoadCsv.BackgroundPen = true;
            btnLoadCsv.ColorBackground = Color.FromArgb(37, 52, 68);
            btnLoadCsv.ColorBackground_1 = Color.FromArgb(37, 52, 68);
            btnLoadCsv.ColorBackground_2 = Color.FromArgb(41, 63, 86);
            btnLoadCsv.ColorBackground_Pen = Color.Cyan;
            btnLoadCsv.ColorLighting = Color.Cyan;
            btnLoadCsv.ColorPen_1 = Color.Cyan;
            btnLoadCsv.ColorPen_2 = Color.FromArgb(0, 255, 255);
            btnLoadCsv.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Custom;
            btnLoadCsv.Effect_1 = true;
            btnLoadCsv.Effect_1_ColorBackground = Color.Cyan;
            btnLoadCsv.Effect_1_Transparency = 25;
            btnLoadCsv.Effect_2 = true;
            btnLoadCsv.Effect_2_ColorBackground = Color.White;
            btnLoadCsv.Effect_2_Transparency = 15;
            btnLoadCsv.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            btnLoadCsv.ForeColor = Color.White;
            btnLoadCsv.Lighting = true;
            btnLoadCsv.LinearGradient_Background = false;
            btnLoadCsv.LinearGradientPen = false;
            btnLoadCsv.Location = new Point(20, 16);
            btnLoadCsv.Name = "btnLoadCsv";
            btnLoadCsv.PenWidth = 15;
            btnLoadCsv.Rounding = true;
            btnLoadCsv.RoundingInt = 5;
            btnLoadCsv.Size = new Size(130, 50);
            btnLoadCsv.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnLoadCsv.TabIndex = 0;
            btnLoadCsv.Tag = "Cyber";
            btnLoadCsv.TextButton = "Load Results";
            btnLoadCsv.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnLoadCsv.Timer_Effect_1 = 5;
            btnLoadCsv.Timer_RGB = 300;
            btnLoadCsv.Click += btnLoadCsv_Click;
            // 
            // btnPrevious
            // 
            btnPrevious.Alpha = 20;
            btnPrevious.BackColor = Color.Transparent;
            btnPrevious.Background = true;
            btnPrevious.Background_WidthPen = 4f;
            btnPrevious.BackgroundPen = true;
            btnPrevious.ColorBackground = Color.FromArgb(37, 52, 68);
            btnPrevious.ColorBackground_1 = Color.FromArgb(37, 52, 68);
            btnPrevious.ColorBackground_2 = Color.FromArgb(41, 63, 86);
            btnPrevious.ColorBackground_Pen = Color.Cyan;
            btnPrevious.ColorLighting = Color.Cyan;
            btnPrevious.ColorPen_1 = Color.Cyan;
            btnPrevious.ColorPen_2 = Color.FromArgb(0, 255, 255);
            btnPrevious.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Custom;
            btnPrevious.Effect_1 = true;
            btnPrevious.Effect_1_ColorBackground = Color.Cyan;
            btnPrevious.Effect_1_Transparency = 25;
            btnPrevious.Effect_2 = true;
            btnPrevious.Effect_2_ColorBackground = Color.White;
            btnPrevious.Effect_2_Transparency = 15;
            btnPrevious.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            btnPrevious.ForeColor = Color.White;
            btnPrevious.Lighting = true;
            btnPrevious.LinearGradient_Background = false;
            btnPrevious.LinearGradientPen = false;
            btnPrevious.Location = new Point(170, 16);
            btnPrevious.Name = "btnPrevious";
            btnPrevious.PenWidth = 15;
            btnPrevious.Rounding = true;
            btnPrevious.RoundingInt = 5;
            btnPrevious.Size = new Size(130, 50);
            btnPrevious.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnPrevious.TabIndex = 1;
            btnPrevious.Tag = "Cyber";
            btnPrevious.TextButton = "Previous";
            btnPrevious.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnPrevious.Timer_Effect_1 = 5;
            btnPrevious.Timer_RGB = 300;
            btnPrevious.Click += btnPrevious_Click;
            // 
            // btnNext
            // 
            btnNext.Alpha = 20;
            btnNext.BackColor = Color.Transparent;
            btnNext.Background = true;
            btnNext.Background_WidthPen = 4f;
            btnNext.BackgroundPen = true;
            btnNext.ColorBackground = Color.FromArgb(37, 52, 68);
            btnNext.ColorBackground_1 = Color.FromArgb(37, 52, 68);
            btnNext.ColorBackground_2 = Color.FromArgb(41, 63, 86);
            btnNext.ColorBackground_Pen = Color.Cyan;
            btnNext.ColorLighting = Color.Cyan;
            btnNext.ColorPen_1 = Color.Cyan;
            btnNext.ColorPen_2 = Color.FromArgb(0, 255, 255);
            btnNext.CyberButtonStyle = ReaLTaiizor.Enum.Cyber.StateStyle.Custom;
            btnNext.Effect_1 = true;
            btnNext.Effect_1_ColorBackground = Color.Cyan;
            btnNext.Effect_1_Transparency = 25;
            btnNext.Effect_2 = true;
            btnNext.Effect_2_ColorBackground = Color.White;
            btnNext.Effect_2_Transparency = 15;
            btnNext.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            btnNext.ForeColor = Color.White;
            btnNext.Lighting = true;
            btnNext.LinearGradient_Background = false;
            btnNext.LinearGradientPen = false;
            btnNext.Location = new Point(320, 16);
            btnNext.Name = "btnNext";
            btnNext.PenWidth = 15;
            btnNext.Rounding = true;
            btnNext.RoundingInt = 5;
            btnNext.Size = new Size(130, 50);
            btnNext.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            btnNext.TabIndex = 2;
            btnNext.Tag = "Cyber";
            btnNext.TextButton = "Next";
            btnNext.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            btnNext.Timer_Effect_1 = 5;
            btnNext.Timer_RGB = 300;
            btnNext.Click += btnNext_Click;
            // 
            // lblPage
            // 
            lblPage.AutoSize = true;
            lblPage.Font = new Font("Segoe UI", 11f, FontStyle.Bold);
            lblPage.ForeColor = Color.White;
            lblPage.Location = new Point(480, 25);
            lblPage.Name = "lblPage";
            lblPage.Size = new Size(88, 20);
            lblPage.TabIndex = 3;
            lblPage.Text = "Page 1 of 1";
            // 
            // flowImages
            // 
            flowImages.AutoScroll = true;
            flowImages.BackColor = Color.FromArgb(24, 24, 32);
            flowImages.Dock = DockStyle.Fill;
            flowImages.Location = new Point(2, 108);
            flowImages.Name = "flowImages";
            flowImages.Padding = new Padding(20);
            flowImages.Size = new Size(1020, 690);
            flowImages.TabIndex = 1;
            // 
            // contextMenuImage
            // 
            contextMenuImage.BackColor = Color.FromArgb(32, 34, 45);
            contextMenuImage.ForeColor = Color.White;
            contextMenuImage.Items.AddRange(new ToolStripItem[]
            {
                deleteImageToolStripMenuItem,
                copyImageToolStripMenuItem,
                cutImageToolStripMenuItem,
                openFolderToolStripMenuItem
            });
            contextMenuImage.Name = "contextMenuImage";
            contextMenuImage.Size = new Size(144, 92);
            // 
            // deleteImageToolStripMenuItem
            // 
            deleteImageToolStripMenuItem.Name = "deleteImageToolStripMenuItem";
            deleteImageToolStripMenuItem.Size = new Size(143, 22);
            deleteImageToolStripMenuItem.Text = "Delete Image";
            deleteImageToolStripMenuItem.Click += deleteImageToolStripMenuItem_Click;
            // 
            // copyImageToolStripMenuItem
            // 
            copyImageToolStripMenuItem.Name = "copyImageToolStripMenuItem";
            copyImageToolStripMenuItem.Size = new Size(143, 22);
            copyImageToolStripMenuItem.Text = "Copy Image";
            copyImageToolStripMenuItem.Click += copyImageToolStripMenuItem_Click;
            // 
            // cutImageToolStripMenuItem
            // 
            cutImageToolStripMenuItem.Name = "cutImageToolStripMenuItem";
            cutImageToolStripMenuItem.Size = new Size(143, 22);
            cutImageToolStripMenuItem.Text = "Cut Image";
            cutImageToolStripMenuItem.Click += cutImageToolStripMenuItem_Click;
            // 
            // openFolderToolStripMenuItem
            // 
            openFolderToolStripMenuItem.Name = "openFolderToolStripMenuItem";
            openFolderToolStripMenuItem.Size = new Size(143, 22);
            openFolderToolStripMenuItem.Text = "Open Folder";
            openFolderToolStripMenuItem.Click += openFolderToolStripMenuItem_Click;
            // 
            // openFileDialogCsv
            // 
            openFileDialogCsv.Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
            openFileDialogCsv.Title = "Select CSV File";
            // 
            // ImageViewer
            // 
            AutoScaleDimensions = new SizeF(7f, 15f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(24, 24, 32);
            BorderColor = Color.FromArgb(0, 126, 108);
            ClientSize = new Size(1024, 800);
            Controls.Add(flowImages);
            Controls.Add(panelTop);
            Font = new Font("Segoe UI", 9f);
            ForeColor = SystemColors.ControlText;
            HeaderColor = Color.FromArgb(21, 25, 31);
            Image = (Image)resources.GetObject("$this.Image");
            Name = "ImageViewer";
            Sizable = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Image Viewer";
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            contextMenuImage.ResumeLayout(false);
            ResumeLayout(false);
        }

        // Represents a single image entry loaded from the CSV file.
        private sealed class ImageRecord
        {
            /// <summary>
            /// The required init-only values are set once, in LoadImages, and the record is matched
            /// by reference when it is removed from _images.
            /// </summary>
            public required string FilePath { get; init; }

            public required string FileName { get; init; }

            public required string Description { get; init; }

            /// <summary>
            /// Settable, unlike the other properties, but only ever assigned in the initializer in
            /// LoadImages.
            /// </summary>
            public string? VideoPath { get; set; }
        }
    }
}
