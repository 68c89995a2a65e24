/*
 * Declares how link data is taken from an object and then resolved into an Action to run.
 */
namespace ELMEVEX.UI
{
    using System;
    using System.ComponentModel.Design;

    public interface ILinkProvider
    {
        object GetLinkData(object obj);
    }

    public interface ILinkResolver
    {
        Action Resolve(object linkData);
    }
}
