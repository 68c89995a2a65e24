/*
 * Declares icon contracts: an icon instance of one pixel size that yields an image, a manager that
 * looks up icons by name and IconSize, and a provider that maps any value to an image. Each lookup
 * in the manager has an overload that takes an IconSizeSerachMode to accept a size other than the
 * one requested.
 */
namespace ELMEVEX.Drawing
{
    using System.Drawing;
    using System.Collections.Generic;

    public interface IIconInstance
    {
        bool SupportSkinning { get; }
        int Size { get; }
        Image GetImage();
    }

    public interface IIconManager
    {
        ICollection<IconItem> Items { get; }
        IconItem this[string name] { get; }
        IconInstance GetInstance(string name, IconSize size);
        IconInstance GetInstance(string name, IconSize size, IconSizeSerachMode searchMode);
        Image GetImage(string name, IconSize size);
        Image GetImage(string name, IconSize size, IconSizeSerachMode searchMode);
        Icon GetIcon(string name, IconSize size);
        Icon GetIcon(string name, IconSize size, IconSizeSerachMode searchMode);
    }

    public interface IImageProvider 
    {
        Image GetImage(object value);
    }
}
