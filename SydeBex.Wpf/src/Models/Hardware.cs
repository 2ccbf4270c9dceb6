using System;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One hardware entry of a door or package: content, quantity and surface.
    /// </summary>
    public class Hardware : BaseDTO
    {
        private int? _qty;
        private string _content;
        private string _surf;

        /// <summary>
        /// Raised before Content takes a new value.
        /// </summary>
        public event ContentChangedEventHandler BeforeContentChanged;

        /// <summary>
        /// Raised after Content has taken a new value and before PropertyChanged.
        /// </summary>
        public event ContentChangedEventHandler ContentChanged;

        public int? Qty { get => _qty; set => SetProperty(ref _qty, value); }

        public string Content
        {
            get => _content;
            set
            {
                BeforeContentChanged?.Invoke(this, EventArgs.Empty);
                _content = value;
                ContentChanged?.Invoke(this, EventArgs.Empty);
                OnPropertyChanged(nameof(Content));
            }
        }

        public string Surf { get => _surf; set => SetProperty(ref _surf, value); }

        public DateTime? CreatedDate { get; set; }

        public DateTime? ChangedDate { get; set; }

        /// <summary>
        /// Sets Qty without raising PropertyChanged, so no door update starts from it.
        /// </summary>
        public void SetQtyNoTrigger(int? qty)
        {
            _qty = qty;
        }
    }
}
