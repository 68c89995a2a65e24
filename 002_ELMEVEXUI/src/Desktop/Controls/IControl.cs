/*
 * Every control carries a free Tag object and a layout object.
 */
namespace ELMEVEX.UI.Desktop.Controls {
    public interface IControl {

        object Tag { get; set; }

        IControlLayout Layout { get; }
    }
}
