/*
 * Builds the searchable value list for one column of the project grid. AddValuesProjectFilterList
 * reads the column named by VML.ProjectViewModel.SelectedColumnHeader from each grid item by
 * reflection. It stores each value as text in a ProjectFilter, together with the project's Id and
 * Revision, and wraps the list in a CollectionView for the flyout. The search and selection
 * properties are bindable state whose setters raise PropertyChanged only on an actual change.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ResultObjects;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;

namespace SydeBex.Wpf.ViewModel.Flyouts
{
    public class ProjectSearchFlyoutViewModel : BaseViewModel
    {
        private string _searchString;
        private bool _hasTextEntered;
        private List<ProjectFilter> _projectFilterList;
        private ProjectFilter _selectedProject;
        private CollectionView _searchableProjectCollectionView;

        /// <summary>
        /// The field is null here, so an empty list is always installed and bindings never see
        /// null.
        /// </summary>
        public ProjectSearchFlyoutViewModel()
        {
            if (ProjectFilterList == null)
                ProjectFilterList = new List<ProjectFilter>();
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                if (value != _searchString)
                {
                    _searchString = value;
                    OnPropertyChanged("SearchString");
                }
            }
        }

        public bool HasTextEntered
        {
            get => _hasTextEntered;
            set
            {
                if (value != _hasTextEntered)
                {
                    _hasTextEntered = value;
                    OnPropertyChanged("HasTextEntered");
                }
            }
        }

        public List<ProjectFilter> ProjectFilterList
        {
            get => _projectFilterList;
            set
            {
                if (value != _projectFilterList)
                {
                    _projectFilterList = value;
                    OnPropertyChanged("ProjectFilterList");
                }
            }
        }

        public ProjectFilter SelectedProject
        {
            get => _selectedProject;
            set
            {
                if (value != _selectedProject)
                {
                    _selectedProject = value;
                    OnPropertyChanged("SelectedProject");
                }
            }
        }

        /// <summary>
        /// Replaced only by an AddValuesProjectFilterList call that has a selected column and
        /// items.
        /// </summary>
        public CollectionView SearchableProjectCollectionView
        {
            get => this._searchableProjectCollectionView;
            set
            {
                if (_searchableProjectCollectionView != value)
                {
                    this._searchableProjectCollectionView = value;
                    OnPropertyChanged("SearchableProjectCollectionView");
                }
            }
        }

        public string GetProjectField()
        {
            return VML.ProjectViewModel.SelectedColumnHeader;
        }

        public void AddValuesProjectFilterList(ItemCollection items)
        {
            // The list is reset through the VML instance before any check, so without a selected
            // column or items it stays empty while the old view remains.
            VML.ProjectSearchFlyoutViewModel.ProjectFilterList = new List<ProjectFilter>();
            if (VML.ProjectViewModel.SelectedColumnHeader != null && items != null)
            {
                string fieldName = VML.ProjectViewModel.SelectedColumnHeader;                
                foreach (var item in items)
                {
                    Project project = item as Project;
                    // Id and Revision are kept so a chosen entry can be tied back to one specific
                    // project revision.
                    ProjectFilter projectFilter = new ProjectFilter
                    {
                        Id = project.Id,
                        Revision = project.Revision,
                    };
                    // The selected column header is used directly as a property name on Project;
                    // for example, "Revision" reads project.Revision.
                    var projectProperty = project.GetType().GetProperty(fieldName).GetValue(project);
                    // Projects whose column value is null are not added to the list.
                    if(projectProperty != null)
                    {
                        projectFilter.SelectedField = projectProperty.ToString();
                        VML.ProjectSearchFlyoutViewModel.ProjectFilterList.Add(projectFilter);
                    }              
                }
                // A new list is created on each call, so GetDefaultView hands back a fresh view
                // rather than the previous one.
                SearchableProjectCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(VML.ProjectSearchFlyoutViewModel.ProjectFilterList);
            }

        }
    }
}
