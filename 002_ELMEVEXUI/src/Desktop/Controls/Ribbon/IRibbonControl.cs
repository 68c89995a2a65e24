/*
 * Declares a ribbon control. It holds pages, items, and item links in the page header and the
 * status bar, along with a selected page, a style, and application button content that is set
 * directly or through a provider. Pages, groups and items come from the Create methods, and items
 * are placed by adding links to them, either at the end or at an index. One ribbon can be merged
 * into another, which is tracked through MergeOwner and MergedRibbon and signalled by a Merged
 * event. BeginUpdate and EndUpdate form a pair, and Invoke and BeginInvoke run a delegate through
 * the control.
 */
using System;
using System.Collections.Generic;

namespace ELMEVEX.UI.Desktop.Controls.Ribbon {

  public interface IRibbonControl: IControl {

    event EventHandler Disposed;

    event EventHandler Merged;

    IList<IRibbonPage> Pages { get; }

    IList<IRibbonItem> Items { get; }

    IList<IRibbonItemLink> PageHeaderItemLinks { get; }

    IList<IRibbonItemLink> StatusItemLinks { get; }

    IRibbonPage SelectedPage { get; set; }

    Boolean ShowQuickAccessButton { get; set; }

    Object ApplicationButtonContent { get; set; }

    Func<Object> ApplicationButtonContentProvider { get; set; }

    Boolean Created { get; }

    Object Tag { get; set; }

    RibbonStyle Style { get; set; }

    IRibbonControl MergeOwner { get; }

    IRibbonControl MergedRibbon { get; }

    IRibbonPage CreatePage();

    IRibbonItem CreateItem(RibbonItemType type);

    IRibbonPageGroup CreatePageGroup();

    IRibbonItemLink AddPageHeaderItemLink(IRibbonItem item);

    IRibbonItemLink InsertPageHeaderItemLink(Int32 index, IRibbonItem item);

    IRibbonItemLink AddStatusItemLink(IRibbonItem item);

    IRibbonItemLink InsertStatusItemLink(Int32 index, IRibbonItem item);

    void BeginUpdate();

    void EndUpdate();

    void ShowApplicationButtonContent();

    void ShowApplicationButtonContent(Object content);

    void HideApplicationButtonContent();

    void MergeRibbon(IRibbonControl ribbon);

    void UnmergeRibbon();

    IAsyncResult BeginInvoke(Delegate method);

    Object Invoke(Delegate method);

  }

}
