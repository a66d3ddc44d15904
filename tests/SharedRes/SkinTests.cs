/*
 * Tests of the skin system, which works through statics: skin folder and file, colours,
 * dimensions, transparency and image lookup. The constructor saves those statics, points the skin
 * folder at a temporary `Skins` directory, clears the skin file and applies the built-in look.
 * `Dispose` puts every saved value back and applies the skin again. `ApplyDarkSkin` writes a
 * `Dark.skin` file from key=value lines and applies it, and each test then reads the resulting
 * statics.
 */
using System.IO;
using BaseTypes;
using ChList;
using CPC.Managers;
using ProgSharedRes;
using UIC;
using Xamarin.Forms;
using Xunit;

namespace Tests.SharedRes
{
    public class SkinTests : System.IDisposable
    {
        /// <summary>
        /// A temporary data folder that holds the test's skins and logos and is deleted in
        /// `Dispose`.
        /// </summary>
        readonly TestData _Data = new TestData();
        readonly string _Skins;
        // The statics as the tests found them.
        readonly string _Folder = SkinManager.g_SkinFolder, _File = Options.SkinFileName;
        readonly int _Transparency = Options.OsdTransparency;
        readonly Options.EColorScheme _Scheme = Options.ColorScheme;
        readonly bool _ShotMode = CPC.Customization.GlobalCPC.bScreenShortMode;

        public SkinTests()
        {
            _Skins = Path.Combine(_Data.Dir, "Skins");
            SkinManager.g_SkinFolder = _Skins;
            Options.SkinFileName = "";
            // With -1 the transparency comes from the skin or the scheme, as the transparency test
            // shows by getting 192 here.
            Options.OsdTransparency = -1;
            Options.ColorScheme = Options.EColorScheme.Gray;
            CPC.Customization.GlobalCPC.bScreenShortMode = false;
            // Applying the skin now gives every test the built-in look under the reset options.
            WFSkinManager._m.ApplySkin();
        }

        public void Dispose()
        {
            SkinManager.g_SkinFolder = _Folder;
            Options.SkinFileName = _File;
            Options.OsdTransparency = _Transparency;
            Options.ColorScheme = _Scheme;
            CPC.Customization.GlobalCPC.bScreenShortMode = _ShotMode;
            // The skin is applied again after the restore, so code outside these tests sees the
            // original look.
            WFSkinManager._m.ApplySkin();
            _Data.Dispose();
        }

        void ApplyDarkSkin(params string[] lines)
        {
            // The skin file is one key=value pair per line.
            _Data.Write("Skins/Dark.skin", string.Join("\n", lines));
            Options.SkinFileName = "Dark.skin";
            WFSkinManager._m.ApplySkin();
        }

        [Fact]
        public void SkinFileSetsColoursDimensionsBackgroundAndImages()
        {
            // The line starting with `'#'` does not set the colour: `MainColor` ends up as
            // `#FF112233`.
            ApplyDarkSkin("#MainColor=#FF000000", "MainColor=#FF112233", "LeftRightBorder=11", "BGCenterX=0.5", "ImageFileName=back.jpg");

            Assert.True(SkinManager.g_bSkinMode);
            Assert.Equal(Color.FromHex("#FF112233"), MyColors.MainColor);
            Assert.Equal(11, Dimentions.LeftRightBorder);
            Assert.Equal(0.5f, WFBackgroudManager.g_CenterX);
            // The skin's image folder is named after the skin file without its extension.
            Assert.Equal(Path.Combine(_Skins, "Dark"), UIImages.UIImageFolder);
            Assert.Equal(Path.Combine(_Skins, "Dark", "back.jpg"), UIImages.Skin_BackImageFileName);
        }

        [Fact]
        public void MissingSkinFileKeepsTheBuiltInLook()
        {
            ApplyDarkSkin("LeftRightBorder=11");
            // Switching to a file that does not exist turns skin mode off.
            Options.SkinFileName = "Gone.skin";
            WFSkinManager._m.ApplySkin();

            Assert.False(SkinManager.g_bSkinMode);
            // The Dark skin's border of 11 is dropped and the built-in value 8 returns, so nothing
            // from the previous skin is left behind.
            Assert.Equal(8, Dimentions.LeftRightBorder);
            Assert.Equal(Color.White, MyColors.MainColor);
            Assert.Null(UIImages.Skin_BackImageFileName);
        }

        [Fact]
        public void ColourSchemeSetsFocusVolumeAndGradientButNotInSkinMode()
        {
            // The first flag selects the dark blue or dark grey focus colour; the second changes
            // the volume background's alpha between 120 and 60.
            MyColors.OnColorScheme(true, true);
            Assert.Equal(Color.FromRgba(0, 0, 0x55, 255), MyColors.FocusedColor);
            MyColors.OnColorScheme(false, true);
            Assert.Equal(Color.FromRgba(0x30, 0x30, 0x30, 255), MyColors.FocusedColor);
            Assert.Equal(Color.FromRgba(255, 255, 255, 120), MyColors.VolumeBackground);
            MyColors.OnColorScheme(false, false);
            Assert.Equal(Color.FromRgba(255, 255, 255, 60), MyColors.VolumeBackground);

            Options.ColorScheme = Options.EColorScheme.Red;
            Assert.Equal(Color.FromRgba(200, 116, 115, 255), WFBackgroudManager.CreateGradientBackgroundColor(255)[0]);

            ApplyDarkSkin("FocusedColor=#FF010203", "BGGradientColor0=#FF0000FF", "BGGradientColor1=#FF000000", "BGGradientColor2=#FF000000");
            // In skin mode the skin's own focus colour is used, not the scheme's.
            MyColors.OnColorScheme(true, true);
            Assert.Equal(Color.FromHex("#FF010203"), MyColors.FocusedColor);
            // An alpha of 51 is 51/255 = 0.2 applied to the skin's blue gradient colour.
            Assert.Equal(Color.Blue.MultiplyAlpha(0.2), WFBackgroudManager.CreateGradientBackgroundColor(51)[0]);
        }

        [Fact]
        public void TransparencyUserOptionThenSkinThenScheme()
        {
            // With no skin and no user value, the Gray scheme gives 192.
            Assert.Equal(192, WFBackgroudManager.GetOsdTransparency());
            Options.ColorScheme = Options.EColorScheme.Contrast;
            Assert.Equal(224, WFBackgroudManager.GetLeftPanelTransparency());

            // `#80` is hexadecimal for 128, and it overrides the Contrast scheme's 224 for both
            // the OSD and the left panel.
            ApplyDarkSkin("OsdTransparency=#80");
            Assert.Equal(128, WFBackgroudManager.GetOsdTransparency());
            Assert.Equal(128, WFBackgroudManager.GetLeftPanelTransparency());

            // A user value takes priority over the skin.
            Options.OsdTransparency = 100;
            Assert.Equal(100, WFBackgroudManager.GetOsdTransparency());
            Assert.Equal(100, WFBackgroudManager.GetLeftPanelTransparency());
        }

        [Fact]
        public void ImageNameResolvesToSkinFileElseBuiltInAndCacheClearsOnSkinChange()
        {
            var builtIn = (FileImageSource)UIImagesManager.MyImageFromResource("list_tv");
            // With no skin, images come from the built-in `Resources` folder.
            Assert.EndsWith("/Resources/list_tv.png", builtIn.File);

            // An empty `list_tv.png` in the skin's folder is enough for the lookup to prefer it.
            string skinned = _Data.Write("Skins/Dark/list_tv.png", "");
            ApplyDarkSkin("MainColor=#FFFFFFFF");
            // The same name resolves to the skin's file after the skin is applied, so the earlier
            // built-in result is not reused.
            Assert.Equal(skinned, ((FileImageSource)UIImagesManager.MyImageFromResource("list_tv")).File);
            // A name that the skin does not supply falls back to the built-in image.
            Assert.EndsWith("/Resources/list_radio.png", UIImagesManager.MyImageFileName("list_radio"));
        }

        [Fact]
        public void ChannelListNodeIcons()
        {
            string secondName;
            Tools.ChLogos.MyChLogoSource src;
            var custom = new Node() { Type = Node.EType.Folder, CustomLogoID = "my_logo" };
            Assert.EndsWith("/my_logo.png", UIImagesManager.GetChannelLogo(custom, out secondName, out src));
            custom.CustomLogoID = "";
            // An empty custom logo ID gives no icon at all.
            Assert.Null(UIImagesManager.GetChannelLogo(custom, out secondName, out src));

            Assert.EndsWith("/list_folder.png", UIImagesManager.GetChannelLogo(new Node() { Type = Node.EType.Folder }, out secondName, out src));
            // For playlist files, the icon follows the URL's extension: `.pls` gives the radio
            // icon and `.m3u` the TV icon.
            Assert.EndsWith("/list_radio.png", UIImagesManager.GetChannelLogo(new Node() { Type = Node.EType.PlaylistFile, Url = "radio.pls" }, out secondName, out src));
            Assert.EndsWith("/list_tv.png", UIImagesManager.GetChannelLogo(new Node() { Type = Node.EType.PlaylistFile, Url = "tv.m3u" }, out secondName, out src));

            var radio = new Node() { Type = Node.EType.Channel, Channel = new Channel() { Name = "Jazz", m_ChannelType = EChannelType.ctRadio } };
            Assert.EndsWith("/list_radio.png", UIImagesManager.GetChannelLogo(radio, out secondName, out src));
            // A radio channel with no logo file gets the radio icon and no logo source.
            Assert.Null(src);

            // A file in `Logos` named after the channel becomes its logo.
            string logo = _Data.Write("Logos/News.png", "");
            var tv = new Node() { Type = Node.EType.Channel, Channel = new Channel() { Name = "News" } };
            Assert.Equal(logo, UIImagesManager.GetChannelLogo(tv, out secondName, out src));
            // The type icon is returned through `secondName` as the fallback.
            Assert.EndsWith("/list_tv.png", secondName);
            Assert.Equal(logo, src.FileName);

            // In screenshot mode the logo file is ignored and only the type icon is returned.
            CPC.Customization.GlobalCPC.bScreenShortMode = true;
            Assert.EndsWith("/list_tv.png", UIImagesManager.GetChannelLogo(tv, out secondName, out src));
            Assert.Null(src);
        }
    }
}
