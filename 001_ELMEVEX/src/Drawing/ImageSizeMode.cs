namespace ELMEVEX.Drawing
{
    public enum ImageSizeMode: int
    {
        /// <summary>
        /// Normal leaves the image as it is.
        /// </summary>
        Normal, // специально не выравнивать
        CenterImage, // центрировать
        Stretch, // сжать/растянуть
        Zoom, // сохранять пропорции
        Fill // сохранять пропорции и заполнять всей выдленной областью
    }
}
