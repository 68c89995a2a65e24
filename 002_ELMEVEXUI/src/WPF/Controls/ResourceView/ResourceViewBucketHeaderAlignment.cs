/*
 * Lists the four sides on which a bucket header can be placed.
 */
namespace ELMEVEX.UI.WPF.Controls.ResourceView {

  public enum ResourceViewBucketHeaderAlignment {

    Left,

    Top,

    Right,

    Bottom

  }

}
