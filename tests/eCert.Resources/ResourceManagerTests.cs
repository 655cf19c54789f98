/*
 * Checks that images come back at the requested pixel size, whether they are looked up by enum
 * member or by name.
 */
using System.Drawing;
using eCert.Resources;
using Xunit;

namespace Tests.ResourcesTests
{
    public class ResourceManagerTests
    {
        [Fact]
        public void GetImageGivesAnImageOfTheRequestedSize()
        {
            // Medium gives 24 by 24 pixels.
            Assert.Equal(new Size(24, 24), ResourceManager.GetImage(ResourceRepository.Custom, StandardImage.image_print, ImageSize.Medium).Size);
            Assert.Equal(new Size(16, 16), ResourceManager.GetImage(ResourceRepository.Common, "InspectionOrders", ImageSize.Size16x16).Size);
        }
    }
}
