// Stand-in for Plugin.Media (not served here): the photo gallery. It gives the file that the
// phone stand-in was told to pick next, once, else null, as when the user cancels.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) => Path = path;

        public string Path { get; }

        // Each stream is the caller's to close.
        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose() { }
    }
}

namespace Plugin.Media
{
    public class Media
    {
        public bool IsPickPhotoSupported => true;

        public string NextPick { get; set; }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var file = NextPick == null ? null : new MediaFile(NextPick);
            NextPick = null;
            return Task.FromResult(file);
        }
    }

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }
}
