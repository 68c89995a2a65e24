/*
 * Map view contract: a location string and whether the user's location is shown.
 */
namespace ELMEVEX.UI.Desktop.Controls.Views
{
    public interface IMapViewControl : IControl
    {
        bool ShowUserLocation { get; set; }
        string Location { get; set; }
    }
}
