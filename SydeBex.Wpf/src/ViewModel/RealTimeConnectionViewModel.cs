/*
 * Mirrors a HubConnectionState into one bindable property. VML.ProjectHub and VML.DoorHub both
 * feed the same handler, so ConnectionState shows whichever of the two reported last.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace SydeBex.Wpf.ViewModel
{
    public class RealTimeConnectionViewModel : BaseViewModel
    {
        private HubConnectionState _connectionState;

        public RealTimeConnectionViewModel()
        {
            VML.ProjectHub.StateChanged += OnStateChange;
            VML.DoorHub.StateChanged += OnStateChange;
        }

        public HubConnectionState ConnectionState
        {
            get => _connectionState;
            set
            {
                _connectionState = value;
                OnPropertyChanged("ConnectionState");
            }
        }

        public void OnStateChange(HubConnectionState state)
        {
            ConnectionState = state;
        }
    }
}
