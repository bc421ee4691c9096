// Stand-ins for three control packages that are not served here, with only what the app uses:
// DLToolkit's FlowListView (its start-up call), XFPagedCarouselView's item base class and XLabs'
// OnPlatformList.
using System.Collections.ObjectModel;

namespace DLToolkit.Forms.Controls
{
    public static class FlowListView
    {
        public static void Init() { }
    }
}

namespace XFPagedCarouselView
{
    public abstract class BasePageableItem { }
}

namespace XLabs.Forms
{
    public class OnPlatformList<T> : ObservableCollection<T> { }
}
