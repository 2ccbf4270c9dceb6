/*
 * Builds a door hub client for the engineering API and routes its door package notifications into
 * the door package view model. GetRegisteredDoorHub creates the client, attaches add, update and
 * delete handlers, and returns it. Each handler queues its work on the WPF dispatcher. Add and
 * update map the payload to the local DoorPackage model first.
 */
using GalroVik.SignalR.Clients;
using GalroVik.SignalR.Config;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using Microsoft.Extensions.Logging;
using System.Windows;
using GalroVik.API.Dto.Door;
using DoorPackage = SydeBex.Wpf.Models.DoorPackage;

namespace SydeBex.Wpf.RealTimeUpdate
{
    public static class DoorHubRegistration
    {
        public static DoorHubClient GetRegisteredDoorHub(string accessToken)
        {
            var signalrConfig = new SignalRConfig
            {
                EngineeringUrl = EnvironmentViewModel.AppConfigs.EngineeringApi,
            };

            var _doorHubClient = new DoorHubClient(LoggerFactory
                .Create(x => { x.AddDebug().AddLog4Net(new Log4NetProviderOptions { UseWebOrAppConfig = true }); })
                .CreateLogger<DoorHubClient>(), signalrConfig, accessToken);

            //register method for receive data
            _doorHubClient.RegisterOnDoorPackageAdd((d) =>
            {
                // InvokeAsync queues the change on the UI thread, whatever thread the client calls
                // back on, and does not wait for it to run.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.DoorPackageViewModel.AddDoorPackagesToCurrentList(Mapper.Map<DoorPackage>(d));
                });
            });
            _doorHubClient.RegisterOnDoorPackageUpdate(d =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.DoorPackageViewModel.OnDoorPackageUpdate(Mapper.Map<DoorPackage>(d));
                });
            });
            _doorHubClient.RegisterOnDoorPackageDelete(d =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // The delete payload goes to the view model unmapped.
                    VML.DoorPackageViewModel.OnDoorPackageRemoved(d);
                });
            });
            return _doorHubClient;

        }
    }
}
