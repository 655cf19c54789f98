/*
 * Checks that WebImages.getImagePath resolves image types to file names. An SVG type yields a
 * sprite path with a fragment, and each spelling of the 16-pixel size gives the same name.
 */
using WebApp.Interfaces;
using Xunit;

namespace Tests.WebAppInterfacesTests
{
    public class WebImagesTests
    {
        [Fact]
        public void ImageNamesCarryTheSizeSuffixWhateverSpellingOfTheSizeIsUsed()
        {
            Assert.Equal("images/webImages/svg/midetec.svg?Delete#Delete", WebImages.getImagePath(WebImageTypes.Delete_13000030).getFullImageName(WebImageSize.img16));
            var tags = WebImages.getImagePath(WebImageTypes.Tags);
            Assert.Equal(tags.getFullImageName(WebImageSize._16x16), tags.getFullImageName(WebImageSize.img16));
            Assert.EndsWith("Tags_24.png", tags.getFullImageName(WebImageSize.Size24));
        }
    }
}
