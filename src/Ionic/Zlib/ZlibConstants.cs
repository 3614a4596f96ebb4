namespace Ionic.Zlib;

/// <summary>
///  A bunch of constants used in the Zlib interface.
/// </summary>
public static class ZlibConstants
{
    /// <summary>
    /// The maximum number of window bits for the Deflate algorithm.
    /// </summary>
    public const int WindowBitsMax = 15; // 32K LZ77 window

    /// <summary>
    /// The default number of window bits for the Deflate algorithm.
    /// </summary>
    public const int WindowBitsDefault = WindowBitsMax;

    /// <summary>
    /// indicates everything is A-OK
    /// </summary>
    public const int Z_OK = 0;

    /// <summary>
    /// Indicates that the last operation reached the end of the stream.
    /// </summary>
    public const int Z_STREAM_END = 1;

    /// <summary>
    /// The operation ended in need of a dictionary.
    /// </summary>
    public const int Z_NEED_DICT = 2;

    /// <summary>
    /// There was an error with the stream - not enough data, not open and readable, etc.
    /// </summary>
    public const int Z_STREAM_ERROR = -2;

    /// <summary>
    /// There was an error with the data - not enough data, bad data, etc.
    /// </summary>
    public const int Z_DATA_ERROR = -3;

    /// <summary>
    /// There is no more buffer space.
    /// </summary>
    public const int Z_BUF_ERROR = -5;

    /// <summary>
    /// Same as <c>16384</c>, which is the default "working" buffer size for the DEFLATE/ZLIB codec.
    /// </summary>
    /// <remarks>
    /// <para>
    ///   In this version of the library, increasing this buffer size has no effect.  The buffer is
    ///   always 16k.  This may change in future versions of the library.
    ///   </para>
    /// </remarks>
    public const int WorkingBufferSizeDefault = 16384;

    /// <summary>
    /// Same as 1024, which is the minimum working buffer size for the DEFLATE/ZLIB codec.
    /// </summary>
    /// <remarks>
    /// <para>
    /// In this version of the library, decreasing the working buffer size has no effect.
    /// The buffer is always 16k. This may change in future versions of the library.
    /// </para>
    /// </remarks>
    public const int WorkingBufferSizeMin = 1024;
}
