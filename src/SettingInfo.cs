/*
 * Holds the settings for one selection: a crop rectangle in the target window's coordinates, two
 * transfer offsets, a topmost flag and an opacity. SetCroppingPoints turns any two corner points
 * into a top-left and a bottom-right point through two helpers that compare each axis separately.
 * The copy constructor copies each property in turn.
 */
namespace Coconut
{
    internal class SettingInfo
    {
        public Vector2i cropping_topleft_on_target { get; set; }
        public Vector2i cropping_bottomright_on_target { get; set; }
        public Vector2i latest_transfer { get; set; }
        public Vector2i accumulated_transfer { get; set; }
        public bool topmost { get; set; }
        public float opacity { get; set; }

        /// <summary>
        /// Only the transfers are set here. The cropping points stay unset until SetCroppingPoints
        /// is called.
        /// </summary>
        public SettingInfo()
        {
            this.latest_transfer = new Vector2i(0, 0);
            this.accumulated_transfer = new Vector2i(0, 0);
        }
        public SettingInfo(SettingInfo info)
        {
            this.cropping_topleft_on_target = info.cropping_topleft_on_target;
            this.cropping_bottomright_on_target = info.cropping_bottomright_on_target;
            this.latest_transfer = info.latest_transfer;
            this.accumulated_transfer = info.accumulated_transfer;
            this.topmost = info.topmost;
            this.opacity = info.opacity;
        }
        public void SetCroppingPoints(Vector2i p1, Vector2i p2)
        {
            this.cropping_topleft_on_target = ComputeLeftTopPoint_(p1, p2);
            this.cropping_bottomright_on_target = ComputeBottomRightPoint_(p1, p2);
        }
        public Vector2i GetCroppingSize()
        {
            // For a top-left of (20,40) and a bottom-right of (50,60) this gives (30,20).
            return this.cropping_bottomright_on_target - this.cropping_topleft_on_target;
        }

        /// <summary>
        /// Returns the smaller x and the smaller y of the two points, so (50,40) and (20,60) give
        /// (20,40).
        /// </summary>
        private static Vector2i ComputeLeftTopPoint_(Vector2i p1, Vector2i p2)
        {
            Vector2i ret = p1;
            if (ret.x > p2.x) ret.x = p2.x;
            if (ret.y > p2.y) ret.y = p2.y;
            return ret;
        }
        /// <summary>
        /// Returns the larger x and the larger y, so (50,40) and (20,60) give (50,60).
        /// </summary>
        private static Vector2i ComputeBottomRightPoint_(Vector2i p1, Vector2i p2)
        {
            Vector2i ret = p1;
            if (ret.x < p2.x) ret.x = p2.x;
            if (ret.y < p2.y) ret.y = p2.y;
            return ret;
        }
    }
}
