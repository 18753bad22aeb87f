// Stand-in for the host platform: the Mac OS AppKit API (NSImage), called members only (README: "Stand-ins").
using Foundation;

namespace AppKit
{
    public class NSImage : NSObject
    {
        public NSData Data { get; private set; }
        public NSImage(NSData data) { Data = data; }
    }
}
