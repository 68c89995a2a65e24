/*
 * Declares a writer and a reader that hand a Stream to a callback supplied by the caller instead
 * of returning it.
 */
namespace ELMEVEX.IO
{
    using System;
    using System.IO;

    public interface IStateWriter
    {
        void Write(Action<Stream> contentWriter);
    }

    public interface IStateReader
    {
        void Read(Action<Stream> contentReader);
    }
}
