/*
 * Bundles a wrap's settings and target window info, defaulting both to new instances;
 * GetCroppingTopLeftOnScreen adds the crop offset inside the target, the target's top-left and the
 * accumulated frame moves.
 */
namespace Coconut
{
    // 適用されたラッピングにまつわる情報構造体
    class WrappingInfo
    {
        // 設定情報
        public SettingInfo setting { get; set; }

        // ターゲットウィンドウの情報（バックアップ含む
        public TargetWinInfo target_win { get; set; }

        // インスタンスしない場合...(;ﾟ∀ﾟ)
        public WrappingInfo()
        {
            setting = new SettingInfo();
            target_win = new TargetWinInfo();
        }

        public WrappingInfo( WrappingInfo info )
        {
            setting = info.setting;
            target_win = info.target_win;
        }

        public Vector2i GetCroppingTopLeftOnScreen()
        {
            return setting.cropping_topleft_on_target +
            target_win.GetTopLeft() + setting.accumulated_transfer;
        }
    }
}
