using System;
using System.Drawing;
using System.Linq;
using ELMEVEX.Data;
using ELMEVEX.Drawing;
using ELMEVEX.UI;
using ELMEVEX.UI.Attributes;
using Xunit;

namespace ELMEVEX.Tests.UI
{
    /// <summary>
    /// Icons, images, image providers, colours and the model state styles. ImageHelper.CreateIcon
    /// of a bitmap (and so IconManager.GetIcon) ends in user32 DestroyIcon and is not run here.
    /// </summary>
    public class DrawingTests
    {
        /// <summary>Bitmaps as a resource designer class holds them.</summary>
        public static class Icons
        {
            /// <summary>
            /// Each read builds a new bitmap. The name before the underscore becomes the icon name,
            /// and the size follows it.
            /// </summary>
            public static Bitmap Open_16x16 { get { return Square(16, Color.Red); } }
            /// <summary>
            /// The test expects this Large instance to support skinning; only this name has an s
            /// before its size.
            /// </summary>
            public static Bitmap Open_s32x32 { get { return Square(32, Color.Blue); } }
            public static Bitmap Save { get { return Square(24, Color.Green); } }
            /// <summary>
            /// This is not an image, so AddFromResource must skip it: Items holds only open and
            /// save.
            /// </summary>
            public static string Text { get { return "not an image"; } }
        }

        static Bitmap Square(int size, Color color)
        {
            var bitmap = new Bitmap(size, size);
            using (var g = Graphics.FromImage(bitmap))
                g.Clear(color);
            return bitmap;
        }

        [Fact]
        public void Icon_manager_keeps_sizes_per_name_and_picks_the_best_size()
        {
            using (var icons = new IconManager())
            {
                icons.AddFromResource(typeof(Icons));

                // Names are stored lower-cased. They are sorted because Items has no asserted
                // order.
                Assert.Equal(new[] { "open", "save" }, icons.Items.Select(x => x.Name).OrderBy(x => x));
                // The lookup ignores case, and instances come in ascending size.
                Assert.Equal(new[] { 16, 32 }, icons["Open"].Instances.Select(x => x.Size));
                Assert.True(icons.GetInstance("open", IconSize.Large).SupportSkinning);
                Assert.Equal(Color.FromArgb(255, 0, 0), ((Bitmap)icons.GetImage("OPEN", IconSize.Small)).GetPixel(1, 1));
                // Open has no Medium instance, and the default search wants an exact size.
                Assert.Null(icons.GetImage("open", IconSize.Medium));
                // Closest picks the 32 px instance here, while ExactSizeOrSmaller below picks the
                // 16 px one.
                Assert.Equal(32, icons.GetImage("open", IconSize.Medium, IconSizeSerachMode.ExactSizeOrClosest).Width);
                Assert.Equal(16, icons.GetInstance("open", IconSize.Medium, IconSizeSerachMode.ExactSizeOrSmaller).Size);
                // Nothing is larger than the 32 px instance, so the search finds nothing.
                Assert.Null(icons.GetInstance("open", (IconSize)40, IconSizeSerachMode.ExactSizeOrLarger));

                // Adding to an existing name, in any case, adds a size to that icon.
                icons.Add("Save", false, Square(16, Color.Black));
                Assert.Equal(new[] { 16, 24 }, icons["save"].Instances.Select(x => x.Size));
                // A second bitmap of a size the name already has is refused.
                Assert.Throws<ArgumentException>(() => icons.Add("save", false, Square(16, Color.Black)));
                // Only square bitmaps are accepted, and a refused add leaves no entry behind.
                Assert.Throws<ArgumentException>(() => icons.Add("wide", false, new Bitmap(16, 8)));
                Assert.Null(icons["wide"]);
                Assert.True(icons.Remove("Save"));
                // The name is gone, so GetIcon returns null before it would make an icon.
                Assert.Null(icons.GetIcon("save", IconSize.Small));
            }
        }

        [Fact]
        public void Image_helper_converts_icons_and_images_and_scales_them()
        {
            var warning = SystemIcons.Warning;
            // An Icon passed as object comes back as the same instance; any other non-image object
            // gives null.
            Assert.Same(warning, ImageHelper.CreateIcon((object)warning));
            Assert.Null(ImageHelper.CreateIcon((object)"text"));
            Assert.Equal(32, ImageHelper.GetIconImage(warning, IconSize.Large, IconSizeSerachMode.ExactSize).Width);

            var red = Square(16, Color.Red);
            Assert.Null(ImageHelper.GetIconImage(red, IconSize.Large, IconSizeSerachMode.ExactSize));
            // Closest returns the 16 px bitmap itself, unscaled, for a Large request.
            Assert.Same(red, ImageHelper.GetIconImage(red, IconSize.Large, IconSizeSerachMode.ExactSizeOrClosest));

            var base64 = ImageHelper.ImageToBase64(red);
            var back = (Bitmap)ImageHelper.ImageFromBase64(base64);
            Assert.Equal(red.Size, back.Size);
            Assert.Equal(Color.FromArgb(255, 0, 0), back.GetPixel(5, 5));
            // Only the start of the data URI is checked, which fixes the format as PNG.
            Assert.StartsWith("data:image/png;base64,iVBOR", ImageHelper.CreateHtmlImageSourceString(red));

            // The scale is min(100/400, 100/200) = 0.25, so 400x200 becomes 100x50.
            Assert.Equal(new SizeF(100, 50), ImageHelper.ImageScale(400, 200, 100, 100));
            // Zoom scales 200x100 by 0.5 to 100x50 and centres it: y = (100 - 50) / 2 = 25.
            Assert.Equal(new Rectangle(0, 25, 100, 50), ImageHelper.GetImageRectangle(new Rectangle(0, 0, 100, 100), new Size(200, 100), ImageSizeMode.Zoom));
            // Fill scales by the larger factor, 1, and centres the result: x = (100 - 200) / 2 =
            // -50.
            Assert.Equal(new Rectangle(-50, 0, 200, 100), ImageHelper.GetImageRectangle(new Rectangle(0, 0, 100, 100), new Size(200, 100), ImageSizeMode.Fill));
            // CenterImage does not scale: x = (100 - 20) / 2 = 40, y = (100 - 10) / 2 = 45.
            Assert.Equal(new Rectangle(40, 45, 20, 10), ImageHelper.GetImageRectangle(new Rectangle(0, 0, 100, 100), new Size(20, 10), ImageSizeMode.CenterImage));
        }

        public enum Document
        {
            Draft,
            [UIImage(typeof(Icons), ResourceName = "Save")]
            Saved,
            /// <summary>
            /// Without ResourceName the member name is used, and the test expects the 16 px Open
            /// image.
            /// </summary>
            [UIImage(typeof(Icons))]
            Open
        }

        [Fact]
        public void Image_providers_map_enum_values_and_keys_to_images()
        {
            var provider = ImageProvider.CreateImageProvider(typeof(Document));
            Assert.IsType<EnumImageProvider>(provider);
            Assert.Equal(24, provider.GetImage(Document.Saved).Width);
            Assert.Equal(16, provider.GetImage(Document.Open).Width);
            // Images are cached per value, so the same instance comes back.
            Assert.Same(provider.GetImage(Document.Saved), provider.GetImage(Document.Saved));
            Assert.Null(provider.GetImage(Document.Draft));
            Assert.Null(provider.GetImage(null));
            // An enum with no UIImage values gets no provider.
            Assert.Null(ImageProvider.CreateImageProvider(typeof(DayOfWeek)));
            Assert.NotNull(ImageProvider.CreateImageProvider(typeof(Image)));

            var images = new DictionaryImageProvider();
            var red = Square(16, Color.Red);
            images.Register("red", red);
            Assert.Same(red, images.GetImage("red"));
            // Keys are case-sensitive, and a non-string key finds nothing.
            Assert.Null(images.GetImage("RED"));
            Assert.Null(images.GetImage(1));
        }

        [Fact]
        public void Colors_are_parsed_and_shifted()
        {
            // A lone integer is read as 0xRRGGBB: 16711680 = 255 * 65536.
            Assert.Equal(Color.FromArgb(255, 0, 0), ColorHelper.FromRgbString("16711680"));
            Assert.Equal(Color.FromArgb(10, 20, 30), ColorHelper.FromRgbString("10; 20; 30"));
            // A colour name yields the named Color. It must be named, because Color equality also
            // compares the name.
            Assert.Equal(Color.Red, ColorHelper.FromRgbString("Red"));
            Assert.Equal(Color.Empty, ColorHelper.FromRgbString(" "));
            // Each channel is multiplied by 0.75: 200 to 150, and 50 to 37.5, truncated to 37.
            Assert.Equal(Color.FromArgb(150, 75, 37), ColorHelper.ChangeBrightness(Color.FromArgb(200, 100, 50), -0.25));
            // Each channel moves halfway towards 255: 100 + 155 * 0.5 = 177.5, giving 177.
            Assert.Equal(Color.FromArgb(177, 177, 177), ColorHelper.ChangeBrightness(Color.FromArgb(100, 100, 100), 0.5));
            // This matches channels times 0.95: 100 to 95, and 50 to 47.5, giving 47.
            Assert.Equal(Color.FromArgb(190, 95, 47), Color.FromArgb(200, 100, 50).Darker());
            // This matches channels times 1.04 with a clamp: 250 to 255, 100 to 104, 50 to 52.
            Assert.Equal(Color.FromArgb(255, 104, 52), Color.FromArgb(250, 100, 50).Lighter());
            // Halfway from black: 200 * 0.5 = 100.
            Assert.Equal(Color.FromArgb(100, 50, 25), Color.Black.Lerp(Color.FromArgb(200, 100, 50), 0.5f));
        }

        [Fact]
        public void Model_state_styles_give_colours_and_icons_per_state()
        {
            var error = new ModelState(new[] { new DataState(DataStateType.Error, new object(), "Name", "Name is required") });

            Assert.Equal(ModelStateStyles.ErrorFillColor, ModelStateStyles.GetModeStateFillColor(error, false));
            Assert.Equal(ModelStateStyles.ErrorBorderColor, ModelStateStyles.GetModeStateBorderColor(error, true));
            Assert.Equal(ModelStateStyles.ErrorTextColor, ModelStateStyles.GetModeStateTextColor(error));
            Assert.Same(SystemIcons.Error, ModelStateStyles.GetModeStateIcon(error));
            Assert.Equal(ModelStateStyles.WarningFillColor, ModelStateStyles.GetModeStateFillColor(DataStateType.Warning, true));

            // A null state gives a transparent fill rather than throwing.
            Assert.Equal(Color.Transparent, ModelStateStyles.GetModeStateFillColor((ModelState)null, true));
            Assert.Equal(ModelStateStyles.NoneBorderColor, ModelStateStyles.GetModeStateBorderColor(ModelState.Empty, false));
            Assert.Null(ModelStateStyles.GetModeStateIcon(DataStateType.None));
        }
    }
}
