/*
 * Determines the running client's version, fetches release notes from the API, and reads a
 * published clientversion.json to compare against. GetClientVersion must run before GetVersion,
 * because the comparison calls ClientVersion.ToString() and ClientVersion stays null until then.
 * GetReleaseInformation maps the ReleaseDto list into Release models and builds the default
 * collection view over the result. ReleaseInfo is the shape the version file is read into.
 */
using AutoMapper;
using GalroVik.API.Dto;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel
{
    public class ReleaseInformationViewModel : BaseViewModel
    {
        private string _applicationVersion;
        private Version _clientVersion;
        private List<Release> _releaseInformation;
        private CollectionView _releaseInformationCollectionView;

        public string ApplicationVersion
        {
            get => _applicationVersion;
            set
            {
                if (value != _applicationVersion)
                {
                    _applicationVersion = value;
                    OnPropertyChanged("ApplicationVersion");
                }
            }
        }

        public Version ClientVersion
        {
            get => _clientVersion;
            set
            {
                if (value != _clientVersion)
                {
                    _clientVersion = value;
                    OnPropertyChanged("ClientVersion");
                }
            }
        }

        public List<Release> ReleaseInformation
        {
            get => _releaseInformation;
            set
            {
                if (value != _releaseInformation)
                {
                    _releaseInformation = value;
                    OnPropertyChanged("ReleaseInformation");
                }
            }
        }

        public CollectionView ReleaseInformationCollectionView
        {
            get => _releaseInformationCollectionView;
            set
            {
                if (_releaseInformationCollectionView != value)
                {
                    _releaseInformationCollectionView = value;
                    OnPropertyChanged("ReleaseInformationCollectionView");
                }
            }
        }

        public void GetClientVersion()
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            ClientVersion = new Version(fileVersionInfo.ProductVersion);
        }

        public async Task<bool> GetReleaseInformation()
        {
            var response = await VML.Client.GetAsync("releases");
            if (response.IsSuccessStatusCode)
            {
                var resultsDto = await response.Content.ReadAsAsync<List<ReleaseDto>>();
                ReleaseInformation = VML.Mapper.Map<List<Release>>(resultsDto);
                // The view is fetched for the new list instance, so bindings follow the replaced
                // list instead of the old one.
                ReleaseInformationCollectionView =
                    (CollectionView)CollectionViewSource.GetDefaultView(ReleaseInformation);
                return true;
            }

            Logger.ServerResponseError(response, "GetReleaseInformation");
            return false;
        }

        public async Task<bool> GetVersion()
        {
            var client = new HttpClient { BaseAddress = new Uri(EnvironmentViewModel.AppConfigs.EngineeringApiReleases) };
            var response = await client.GetAsync("clientversion.json");
            if (response.IsSuccessStatusCode)
            {
                var dto = await response.Content.ReadAsAsync<ReleaseInfo>();
                // ApplicationVersion holds the server's version string, set before the comparison
                // runs.
                ApplicationVersion = dto.clientversion;
                // The returned bool is whatever ObjectUtil.CompareVersion gives, with the server's
                // version passed first and the local one second.
                return ObjectUtil.CompareVersion(dto.clientversion, ClientVersion.ToString());
            }

            Logger.ServerResponseError(response, "GetVersion");
            return false;
        }
    }

    public class ReleaseInfo
    {
        /// <summary>
        /// The property name is the key read from clientversion.json.
        /// </summary>
        public string clientversion { get; set; }
    }
}
