/*
 * Checks the geometry rules directly, with no windows: ordering of cropping points, the on-screen
 * cut-out origin, RECT conversion and the strict range test.
 */
using Xunit;

namespace Coconut.Tests
{
    public class RuleTests
    {
        [Fact]
        public void CroppingPointsGivenInReverseAreNormalised()
        {
            var setting = new SettingInfo();
            var p1 = new Vector2i(50, 10);
            // The corners are normalised per axis: top-left takes the minimum of each coordinate
            // (10,10), and bottom-right takes the maximum (50,40). That gives a size of 40x30.
            setting.SetCroppingPoints(p1, new Vector2i(10, 40));

            Assert.Equal(new Vector2i(10, 10), setting.cropping_topleft_on_target);
            Assert.Equal(new Vector2i(50, 40), setting.cropping_bottomright_on_target);
            Assert.Equal(new Vector2i(40, 30), setting.GetCroppingSize());
            // The caller's point must be left unchanged by the normalisation.
            Assert.Equal(new Vector2i(50, 10), p1);
        }

        [Fact]
        public void CroppingTopLeftOnScreenAddsTargetOriginAndMoves()
        {
            var info = new WrappingInfo();
            info.setting.SetCroppingPoints(new Vector2i(10, 20), new Vector2i(30, 40));
            info.target_win.rect = new User32.RECT { left = 100, top = 100, right = 400, bottom = 300 };
            info.setting.accumulated_transfer = new Vector2i(5, 0);

            // Target origin plus cropping top-left plus transfer: x = 100+10+5 = 115, y = 100+20+0
            // = 120.
            Assert.Equal(new Vector2i(115, 120), info.GetCroppingTopLeftOnScreen());
        }

        [Fact]
        public void RectangleFromRECTTakesItsSizeFromTheEdges()
        {
            var rect = new User32.RECT { left = 100, top = 50, right = 400, bottom = 250 };

            // Width is right-left (400-100 = 300) and height is bottom-top (250-50 = 200).
            Assert.Equal(new System.Drawing.Rectangle(100, 50, 300, 200), User32.ConvertRECT2Rectangle(rect));
        }

        [Fact]
        public void IsInRangeExcludesBothBounds()
        {
            // Both bounds are excluded, so only values strictly between 0 and 10 count.
            Assert.True(Util.IsInRange(5, 0, 10));
            Assert.False(Util.IsInRange(0, 0, 10));
            Assert.False(Util.IsInRange(10, 0, 10));
        }
    }
}
