/*
 * Menu entry whose Selected flag raises PropertyChanged for bindings only on a real change; Id,
 * Icon and Title never notify.
 */
using System.ComponentModel;

namespace CalroRo.Mobile.Models
{
    public class MenuItem : INotifyPropertyChanged
    {
        bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string Icon { get; set; }
        public string Title { get; set; }

        public bool Selected
        {
            get => _selected;
            set
            {
                // Setting the same value again raises no event.
                if (_selected == value) return;
                _selected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }
    }
}
