/*
 * Names laser kinds: None, value zero, then Instant and Sustainable.
 */
namespace ScourgeBringer { 
        internal enum LaserType {
            None,
            Instant,
            Sustainable
        }
}
