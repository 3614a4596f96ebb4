namespace Ionic.Zlib;

/// <summary>
/// The values start at 1950, so a field left at its zero default matches no flavor and cannot pass
/// for ZLIB. A small number such as a compression level (0 to 9) cast to this type matches none
/// either.
/// </summary>
internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }

/// <summary>
///   The compression level to be used when using a DeflateStream or ZlibStream with CompressionMode.Compress.
/// </summary>
public enum CompressionLevel
{
    /// <summary>
    /// None means that the data will be simply stored, with no change at all.
    /// If you are producing ZIPs for archive purposes, this option is applicable.
    /// </summary>
    None= 0,

    /// <summary>
    /// Same as None.
    /// </summary>
    Level0 = 0,

    /// <summary>
    /// The fastest but least effective compression.
    /// </summary>
    BestSpeed = 1,

    /// <summary>
    /// A synonym for BestSpeed.
    /// </summary>
    Level1 = 1,

    /// <summary>
    /// A little slower, but better, than level 1.
    /// </summary>
    Level2 = 2,

    /// <summary>
    /// A little slower, but better, than level 2.
    /// </summary>
    Level3 = 3,

    /// <summary>
    /// A little slower, but better, than level 3.
    /// </summary>
    Level4 = 4,

    /// <summary>
    /// A little slower than level 4, but with better compression.
    /// </summary>
    Level5 = 5,

    /// <summary>
    /// The default compression level, with a good balance of speed and compression efficiency.
    /// </summary>
    Default = 6,
    /// <summary>
    /// A synonym for Default.
    /// </summary>
    Level6 = 6,

    /// <summary>
    /// Pretty good compression!
    /// </summary>
    Level7 = 7,

    /// <summary>
    /// Better compression than Level7!
    /// </summary>
    Level8 = 8,

    /// <summary>
    /// The "best" compression, where best means greatest reduction in size of the input data stream.
    /// This is also the slowest compression.
    /// </summary>
    BestCompression = 9,

    /// <summary>
    /// A synonym for BestCompression.
    /// </summary>
    Level9 = 9,
}

/// <summary>
/// Describes how to flush the current deflate operation.
/// </summary>
/// <remarks>
/// The different FlushType values are useful when using a Deflate in a streaming application.
/// </remarks>
public enum FlushType
{
    /// <summary>No flush at all.</summary>
    None = 0,

    /// <summary>Closes the current block, but doesn't flush it to
    /// the output. Used internally only in hypothetical
    /// scenarios.  This was supposed to be removed by Zlib, but it is
    /// still in use in some edge cases.
    /// </summary>
    Partial,

    /// <summary>
    /// Use this during compression to specify that all pending output should be
    /// flushed to the output buffer and the output should be aligned on a byte
    /// boundary.  You might use this in a streaming communication scenario, so that
    /// the decompressor can get all input data available so far.  When using this
    /// with a ZlibCodec, <c>AvailableBytesIn</c> will be zero after the call if
    /// enough output space has been provided before the call.  Flushing will
    /// degrade compression and so it should be used only when necessary.
    /// </summary>
    Sync,

    /// <summary>
    /// Use this during compression to specify that all output should be flushed, as
    /// with <c>FlushType.Sync</c>, but also, the compression state should be reset
    /// so that decompression can restart from this point if previous compressed
    /// data has been damaged or if random access is desired.  Using
    /// <c>FlushType.Full</c> too often can significantly degrade the compression.
    /// </summary>
    Full,

    /// <summary>Signals the end of the compression/decompression stream.</summary>
    Finish,
}

/// <summary>
///   The compression strategy to be used when using a DeflateStream or ZlibStream with
///   CompressionMode.Compress.  This type is not used when decompressing.
///   </summary>
public enum CompressionStrategy
{
    /// <summary>
    /// The default strategy is probably the best for normal data.
    /// </summary>
    Default = 0,

    /// <summary>
    /// The <c>Filtered</c> strategy is intended to be used most effectively with
    /// data produced by a filter or predictor.  By this definition, filtered data
    /// consists mostly of small values with a somewhat random distribution.  In
    /// this case, the compression algorithm is tuned to compress them better.  The
    /// effect of <c>Filtered</c> is to force more Huffman coding and less
    /// string matching; it is a half-step between <c>Default</c> and
    /// <c>HuffmanOnly</c>.
    /// </summary>
    Filtered = 1,

    /// <summary>
    /// Using <c>HuffmanOnly</c> will force the compressor to do Huffman encoding only, with no
    /// string matching.
    /// </summary>
    HuffmanOnly = 2,
}

/// <summary>
/// An enum to specify the direction of transcoding - whether to compress or decompress.
/// </summary>
public enum CompressionMode
{
    /// <summary>
    /// Used to specify that the stream should compress the data.
    /// </summary>
    Compress = 0,

    /// <summary>
    /// Used to specify that the stream should decompress the data.
    /// </summary>
    Decompress = 1,
}

/// <summary>
/// NeedMore is zero, so a field of this type that is never assigned reads as NeedMore. The rest
/// follow in order: BlockDone 1, FinishStarted 2, FinishDone 3. Inserting a member would shift
/// every later value, which matters wherever these states are compared by number.
/// </summary>
internal enum BlockState {NeedMore=0,BlockDone,FinishStarted,FinishDone}
/// <summary>
/// Store is zero, so a field of this type that is never assigned selects Store. Fast is 1 and Slow
/// is 2.
/// </summary>
internal enum DeflateFlavor {Store,Fast,Slow}
