using System.Drawing;
using Midetec.ImageLib;
using Xunit;

namespace Tests.ImageLibTests
{
    public class WinImageProviderTests
    {
        // The placeholders are transparent; the fallback image-missing.png has a red cross through (0,0).
        private static bool IsMissingImage(Image image) => ((Bitmap)image).GetPixel(0, 0).A != 0;

        [Fact]
        public void ImagesAndImageListsComeFromTheResourceSets()
        {
            Assert.False(IsMissingImage(WinImageProvider.GetImage("Person.person_info_16x16")));
            Assert.True(WinImageProvider.ContainsKey("infoportal.exclamation1"));
            // A larger size than stored gives the narrower stored one; an unknown key the fallback.
            Assert.Equal(new Size(16, 16), WinImageProvider.GetImage("application.status_info", 32).Size);
            Assert.True(IsMissingImage(WinImageProvider.GetImage("person.unknown", 16)));

            using (var list = WinImageProvider.CreateImageList(new Size(16, 16), "application.status_info", "correspondence.addattachment"))
            {
                Assert.Equal(2, list.Images.Count);
                Assert.Equal(1, list.Images.IndexOfKey("correspondence.addattachment"));
            }
        }
    }
}
