/*
 * Header bar buttons that reload the revision grid with either all revisions or only the current
 * one. Each click builds a loader key, adds a high-severity API activity under it, clears the
 * revision filters and sort descriptions, and awaits LoadRevisions. LoadRevisions loads the
 * current project's revisions and then turns grouping off. The loader entry is removed in a
 * finally block, so it pairs with its Add even when loading throws.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Properties;
using static SydeBex.Wpf.ViewModel.VML;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using SydeBex.Wpf.ViewModel.Filtering;
using SydeBex.Wpf.Enums;
using SydeBex.Wpf.View.Flyouts;
using System.Windows.Threading;
using SydeBex.Wpf.Helpers;
using System.Windows.Controls.Primitives;

namespace SydeBex.Wpf
{
    /// <summary>
    /// Interaction logic for RevisionHeaderBar.xaml
    /// </summary>
    public partial class RevisionHeaderBar : UserControl
    {
        public RevisionHeaderBar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Loading all revisions
        /// </summary>
        private async void OnGetAllRevisionClick(object sender, RoutedEventArgs e)
        {
            string msg = AppStrings.LoadingMessageAllRevision;

            // The key joins the class name, the caller name and a fixed "-1" suffix; Remove must
            // receive the same string to clear this entry.
            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + 1;
            LoaderViewModel.Add(loaderKey, ActivityType.API, msg, ActivitySeverity.High);

            bool isCurrent = false;
            FilterViewModel.RemoveFilters();
            try
            {
                await LoadRevisions(msg, isCurrent);
                // Here the sort descriptions are cleared only after the load succeeds, because a
                // throw skips this line.
                RevisionPage.RevisionGrid.MBSortDescription.Clear();
            }
            finally
            {
                // The loader entry is removed even if the load throws.
                LoaderViewModel.Remove(loaderKey);
            }

        }

        private async Task LoadRevisions(string message, bool isCurrent)
        {
            // Grouped is reset only after the load completes, so a failed load leaves the previous
            // grouping flag as it was.
            await RevisionViewModel.LoadRevision(ProjectViewModel.CurrentProject.Id, isCurrent);
            RevisionViewModel.Grouped = false;
        }


        /// <summary>
        /// Loading current revision
        /// </summary>
        private async void OnGetCurrentClick(object sender, RoutedEventArgs e)
        {
            string msg = AppStrings.LoadingMessageCurrentRevision;

            var loaderKey = GetType().Name + "-(" + CommonHelper.GetCallerName() + ")-" + 1;
            LoaderViewModel.Add(loaderKey, ActivityType.API, msg, ActivitySeverity.High);
            FilterViewModel.RemoveFilters();
            bool isCurrent = true;
            // Unlike the all-revisions handler, sorting is cleared before the load starts.
            RevisionPage.RevisionGrid.MBSortDescription.Clear();
            try
            {
                await LoadRevisions(msg, isCurrent);
            }
            finally
            {
                LoaderViewModel.Remove(loaderKey);
            }
        }
    }
}
