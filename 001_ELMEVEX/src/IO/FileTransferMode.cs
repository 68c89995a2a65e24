/*
 * Names the direction of a file transfer: download or upload.
 */
namespace ELMEVEX.IO
{
    public enum FileTransferMode
    {
        Download,
        Upload
    }
}
