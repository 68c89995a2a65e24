/*
 * Map control settings, with the kind fixed to Map and a flag for showing the user's location.
 */
namespace ELMEVEX.UI.Design.Models.Controls
{
    public class UIMapControlSettings : UIControlSettings
    {
        public override UIControlKind Kind => UIControlKind.Map;
        public bool ShowUserLocation { get; set; }
    }
}
