/*
 * Builds a project hub client for the engineering API and routes its notifications into the
 * project, door, hardware bundle and project code view models. GetRegisteredProjectHub creates a
 * logger and the client from the access token and the configured URL, registers one callback per
 * notification and returns the client. Every callback queues its work on the WPF dispatcher, so
 * the view models change on the UI thread. Add and update payloads are mapped through Mapper.Map
 * to the matching local model type. Project, hardware bundle and project code deletes pass the
 * payload or its id unmapped, while door deletes and unused project code deletes map a list.
 */
using GalroVik.SignalR.Clients;
using GalroVik.SignalR.Config;
using SydeBex.Wpf.ViewModel;
using static SydeBex.Wpf.ViewModel.VML;
using Microsoft.Extensions.Logging;
using System.Windows;
using GalroVik.API.Dto.Project;
using SydeBex.Wpf.Models;
using GalroVik.API.Dto.Door;
using System.Collections.Generic;
using Door = SydeBex.Wpf.Models.Door;
using HardwarePackage = SydeBex.Wpf.Models.HardwarePackage;
using ProjectCodeDetail = SydeBex.Wpf.Models.ProjectCodeDetail;
using Project = SydeBex.Wpf.Models.Project;

namespace SydeBex.Wpf.RealTimeUpdate
{
    public static class ProjectHubRegistration
    {
        public static ProjectHubClient GetRegisteredProjectHub(string accessToken)
        {
            // The URL comes from the application's configured engineering API address; no other
            // SignalR setting is given here.
            SignalRConfig signalrConfig = new SignalRConfig
            {
                EngineeringUrl = EnvironmentViewModel.AppConfigs.EngineeringApi,
            };
            // A new logger factory is created on each call, writing to the debug output and to
            // log4net, which is configured from the application's web or app config file.
            ILogger<ProjectHubClient> _logger = LoggerFactory
                .Create(x => { x.AddDebug().AddLog4Net(new Log4NetProviderOptions { UseWebOrAppConfig = true }); })
                .CreateLogger<ProjectHubClient>();

            ProjectHubClient _projectHubClient = new ProjectHubClient(_logger, signalrConfig, accessToken);

            //register method for receive data
            _projectHubClient.RegisterOnProjectUpdate(p =>
            {
                // InvokeAsync queues the handler on the UI thread and returns at once, so the
                // callback does not wait for the view model to apply the change.
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.ProjectViewModel.OnProjectUpdate(Mapper.Map<Project>(p));
                });
            });
            _projectHubClient.RegisterOnProjectAdd(p =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.ProjectViewModel.OnProjectAdd(Mapper.Map<Project>(p));
                });
            });
            _projectHubClient.RegisterOnProjectDelete((p) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Only the id of the deleted project is handed on.
                    VML.ProjectViewModel.OnProjectDelete(p.Id);
                });
            });

            _projectHubClient.RegisterOnDoorsUpdate((d) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Door notifications carry lists, so the payload maps to List<Door> and the
                    // view model gets the whole batch in one call.
                    VML.DoorViewModel.OnDoorUpdate(Mapper.Map<List<Door>>(d));
                });
            });
            _projectHubClient.RegisterOnDoorDelete((d) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.DoorViewModel.OnDoorDelete(Mapper.Map<List<Door>>(d));
                });
            });
            _projectHubClient.RegisterOnDoorAdd((d) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.DoorViewModel.OnDoorAdd(Mapper.Map<List<Door>>(d));
                });
            });

            _projectHubClient.RegisterOnHardwareBundleUpdate(x =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Bundles map to the local HardwarePackage model, and HardwareBundleViewModel
                    // is reached through the static import of VML rather than a VML prefix.
                    HardwareBundleViewModel.OnHardwareBundleChange((Mapper.Map<HardwarePackage>(x)));
                });
            });
            _projectHubClient.RegisterOnHardwareBundleDelete((x) =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    HardwareBundleViewModel.OnHardwareBundleDelete(x);
                });
            });
            _projectHubClient.RegisterOnHardwareBundleAdd(x =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    HardwareBundleViewModel.OnHardwareBundleAdd(Mapper.Map<HardwarePackage>(x));
                });
            });
            _projectHubClient.RegisterOnHardwareBundleDelete(x =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    HardwareBundleViewModel.OnHardwareBundleDelete(x);
                });
            });
            _projectHubClient.RegisterOnProjectCodeDetailsAdd(v =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // A project code add carries a list of details, while an update carries a
                    // single detail.
                    VML.ProjectCodeViewModel.OnProjectCodeDetailAdd(Mapper.Map<List<ProjectCodeDetail>>(v));
                });
            });
            _projectHubClient.RegisterOnProjectCodeUpdate(pc =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.ProjectCodeViewModel.OnProjectCodeDetailUpdate(Mapper.Map<ProjectCodeDetail>(pc));
                });

            });
            _projectHubClient.RegisterOnProjectCodeDelete(pc =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    VML.ProjectCodeViewModel.OnProjectCodeDetailDelete(pc);
                });
            });
            _projectHubClient.RegisterOnUnusedProjectCodeDelete(pc =>
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    // Removal of unused project codes maps its list payload, unlike the single
                    // project code delete above.
                    VML.ProjectCodeViewModel.OnUnusedProjectCodeDelete(Mapper.Map<List<ProjectCodeDetail>>(pc));
                });
            });


            // The caller receives the client with every handler already attached.
            return _projectHubClient;

        }

    }
}
