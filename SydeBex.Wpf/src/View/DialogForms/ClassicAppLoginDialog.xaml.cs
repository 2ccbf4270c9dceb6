/*
 * Collects a password for the signed-in user's email and runs one of two authenticated operations
 * on the external projects view model, picked by the context given at construction. A loader entry
 * is shown during the call and removed once it finishes. When listing projects, the dialog closes
 * only if the call reports a valid user; when importing, it stays open.
 */
using log4net;
using SydeBex.Wpf.Helpers;
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using SydeBex.Wpf.View.ChildWindows;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SydeBex.Wpf.View.DialogForms
{
    /// <summary>
    /// Interaction logic for ClassicAppLoginDialog.xaml
    /// </summary>
    public partial class ClassicAppLoginDialog : MBWindow
    {
        MBOverlay MBOverlay { get; set; }
        ClassicAppLoginContextEnum Context { get; set; }
        public ClassicAppLoginDialog(ClassicAppLoginContextEnum context)
        {
            Context = context;
            InitializeComponent();
            // The username is prefilled from the logged-in user, so only the password is typed
            // here.
            ExternalProjectsViewModel.Username = UserViewModel.LoggedInUser.Email;
            // Starts with an empty password box each time the dialog is built.
            PasswordBox.Password = string.Empty;
        }

        private async void Login(object sender, RoutedEventArgs e)
        {
            // The key joins the type name and caller name so that the Remove call below targets
            // this same loader entry.
            string loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-1";
            LoaderViewModel.Add(loaderKey, ActivityType.API, AppStrings.OverlayPleaseWait, ActivitySeverity.High);

            ExternalProjectsViewModel.Password = PasswordBox.Password;

            if(Context == ClassicAppLoginContextEnum.GetAllProjects)
            {
                bool isValidUser = await ExternalProjectsViewModel.GetClassicProjectsWithAuth();
                // The loader is removed before the result is checked, so it clears whether or not
                // the user is valid, and a rejected login leaves the dialog open for another try.
                LoaderViewModel.Remove(loaderKey);

                if (isValidUser)
                {
                    this.Close();
                }
                
                
            }else
            if (Context == ClassicAppLoginContextEnum.ImportProject)
            {
                // Unlike the project listing branch, this branch never closes the dialog.
                await ExternalProjectsViewModel.ImportCurrentProjectWithAuth();
                LoaderViewModel.Remove(loaderKey);
            }
            
        }
        
    }
}
