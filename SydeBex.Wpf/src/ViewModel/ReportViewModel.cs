using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// PDF reports of the current project's doors: the door detail report and the QR labels.
    /// </summary>
    public class ReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Doors per report part; each part is one PDF stream.
        /// </summary>
        private const int DoorsPerPart = 100;

        #region Private properties

        private string _selectedPrintSize;
        private DoorTemplateStructure _selectedMitaNorField1;
        private DoorTemplateStructure _selectedMitaNorField2;
        private DoorTemplateStructure _selectedMitaNorField3;
        private DoorTemplateStructure _selectedMitaNorField4;
        private DoorTemplateStructure _selectedMitaNorField5;
        private bool _isField4Enabled;
        private bool _isAddCompanyLogo;
        private bool _isCompanyLogoAvailable;

        #endregion

        #region Public properties

        /// <summary>
        /// The label size, height by width in millimetres: "35x70", "30x70" or "27x70".
        /// </summary>
        public string SelectedPrintSize
        {
            get => _selectedPrintSize;
            set
            {
                _selectedPrintSize = value;
                OnPropertyChanged("SelectedPrintSize");
            }
        }

        public DoorTemplateStructure SelectedMitaNorField1
        {
            get => _selectedMitaNorField1;
            set
            {
                _selectedMitaNorField1 = value;
                OnPropertyChanged("SelectedMitaNorField1");
            }
        }

        public DoorTemplateStructure SelectedMitaNorField2
        {
            get => _selectedMitaNorField2;
            set
            {
                _selectedMitaNorField2 = value;
                OnPropertyChanged("SelectedMitaNorField2");
            }
        }

        public DoorTemplateStructure SelectedMitaNorField3
        {
            get => _selectedMitaNorField3;
            set
            {
                _selectedMitaNorField3 = value;
                OnPropertyChanged("SelectedMitaNorField3");
            }
        }

        public DoorTemplateStructure SelectedMitaNorField4
        {
            get => _selectedMitaNorField4;
            set
            {
                _selectedMitaNorField4 = value;
                OnPropertyChanged("SelectedMitaNorField4");
            }
        }

        public DoorTemplateStructure SelectedMitaNorField5
        {
            get => _selectedMitaNorField5;
            set
            {
                _selectedMitaNorField5 = value;
                OnPropertyChanged("SelectedMitaNorField5");
            }
        }

        public bool IsField4Enabled
        {
            get => _isField4Enabled;
            set
            {
                _isField4Enabled = value;
                OnPropertyChanged("IsField4Enabled");
            }
        }

        public bool IsAddCompanyLogo
        {
            get => _isAddCompanyLogo;
            set
            {
                _isAddCompanyLogo = value;
                OnPropertyChanged("IsAddCompanyLogo");
            }
        }

        /// <summary>
        /// True once the user's company is known to have a logo (CompaniesViewModel.userCompany).
        /// </summary>
        public bool IsCompanyLogoAvailable
        {
            get => _isCompanyLogoAvailable;
            set
            {
                _isCompanyLogoAvailable = value;
                OnPropertyChanged("IsCompanyLogoAvailable");
            }
        }

        #endregion

        /// <summary>
        /// Starts the label settings at the largest size, with no logo known yet.
        /// </summary>
        public void Init()
        {
            SelectedPrintSize = "35x70";
            IsCompanyLogoAvailable = false;
        }

        /// <summary>
        /// Builds the detail report of the current project's doors: per door the columns the door
        /// page shows, in its order and with its headers. Returns one PDF stream per part.
        /// </summary>
        public async Task<List<Stream>> GenarateDoorDetailReport()
        {
            Project project = VML.ProjectViewModel.CurrentProject;
            List<DoorTemplateStructure> columns = GetShownColumns(project);
            var items = VML.DoorViewModel.Doors
                .Select(door => (Title: door.DoorNo, Rows: (IList<KeyValuePair<string, string>>)columns
                    .Select(c => new KeyValuePair<string, string>(c.Header, ObjectUtil.GetPropertyInfo(door, c.FieldName)?.ToString()))
                    .ToList()))
                .ToList();
            string heading = $"{project.ProjectNo} {project.Name}".Trim();
            return await Task.Run(() => PdfReportUtil.CreateDetailReport(heading, items, DoorsPerPart));
        }

        /// <summary>
        /// Joins the part files, in order, into the target file and removes the parts.
        /// </summary>
        public void MergePDFs(string target, string[] parts)
        {
            PdfReportUtil.MergePdfs(target, parts);
            foreach (string part in parts.Where(p => p != target))
            {
                File.Delete(part);
            }
        }

        /// <summary>
        /// Writes one QR label per door of the current project in the selected size: the QR code
        /// holds the door's id, the chosen fields follow as "header: value", and the company logo
        /// is added when asked for and available.
        /// </summary>
        public async Task SaveReport(string path)
        {
            string[] size = SelectedPrintSize.Split('x');
            double height = double.Parse(size[0]);
            double width = double.Parse(size[1]);
            var fields = new[] { SelectedMitaNorField1, SelectedMitaNorField2, SelectedMitaNorField3, SelectedMitaNorField4, SelectedMitaNorField5 }
                .Where(f => f != null)
                .ToList();
            var labels = VML.DoorViewModel.Doors
                .Select(door => (QrContent: door.Id, Lines: (IList<string>)fields
                    .Select(f => $"{f.Header}: {ObjectUtil.GetPropertyInfo(door, f.FieldName)}")
                    .ToList()))
                .ToList();
            byte[] logo = IsAddCompanyLogo && IsCompanyLogoAvailable
                ? Convert.FromBase64String(VML.CompaniesViewModel.userCompany.CompanyLogo)
                : null;
            await Task.Run(() =>
            {
                using (FileStream stream = File.Create(path))
                {
                    PdfReportUtil.WriteLabels(stream, width, height, labels, logo);
                }
            });
        }

        /// <summary>
        /// The columns as the door page shows them: the applied screen's visible columns in its
        /// order, or else the project's door structure in column order. The document column shows
        /// an icon only, so it is left out.
        /// </summary>
        private List<DoorTemplateStructure> GetShownColumns(Project project)
        {
            Screen screen = VML.ScreensViewModel.ActiveScreen;
            IEnumerable<DoorTemplateStructure> columns = screen != null
                ? screen.ScreenDetails.Where(d => d.Visible).OrderBy(d => d.Index)
                    .Select(d => project.ProjectDoorStructure.FirstOrDefault(s => s.FieldName.Equals(d.FieldName)))
                    .Where(s => s != null)
                : project.ProjectDoorStructure.OrderBy(s => s.ColumnOrder);
            return columns.Where(s => !s.FieldName.Equals("AttachedProjectDocumentList")).ToList();
        }
    }
}
