/*
 * One item of a paged carousel view, carrying a picture's identifiers, url, label, name and
 * creation stamp.
 */
using XFPagedCarouselView;
using Xamarin.Forms;

namespace CalroRo.Mobile.Views
{
    public class PageableItem : BasePageableItem
    {
        public int photo_rb_id { get; set; }
        public int id_rubrique { get; set; }
        public string url { get; set; }
        public string label { get; set; }
        public string Name { get; set; }
        public string created_at { get; set; }
    }

}
