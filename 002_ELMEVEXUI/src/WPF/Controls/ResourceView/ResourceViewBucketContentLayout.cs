/*
 * Lists the two directions in which bucket content can be laid out.
 */
namespace ELMEVEX.UI.WPF.Controls.ResourceView {

  public enum ResourceViewBucketContentLayout {

    Horizontal,

    Vertical

  }

}
