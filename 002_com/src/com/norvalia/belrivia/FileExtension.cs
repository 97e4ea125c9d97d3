namespace com.norvalia.belrivia
{
    /// <summary>
    /// 头文件标识
    /// </summary>
    public enum FileExtension
    {
        /// <summary>
        /// VALIDFILE stands apart from the header-based type entries below it.
        /// </summary>
        VALIDFILE = 9999999,//有效文件
        JPG = 255216,//jpg 图片
        GIF = 7173,//gif 图片
        PNG = 13780, // PNG
        SWF = 6787,//swf 图片
        RAR = 8297,//rar
        ZIP = 8075,//zip 
        _7Z = 55122,//7z
    }
}
