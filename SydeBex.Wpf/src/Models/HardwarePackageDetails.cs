/*
 * Hardware entry of a package that implements INotifyPropertyChanged itself instead of deriving
 * from BaseDTO; each setter stores the value and raises PropertyChanged with its own name.
 */
using System;
using System.ComponentModel;

namespace SydeBex.Wpf.Models
{
    /// <summary>
    /// One hardware field of a hardware package. Hardware starts as an empty Hardware.
    /// </summary>
    public class HardwarePackageDetails : INotifyPropertyChanged
    {
        private string _id;
        private DateTime? _createdDate;
        private DateTime? _changedDate;
        private string _fieldName;
        private Hardware _hardware = new Hardware();

        public event PropertyChangedEventHandler PropertyChanged;

        public string Id { get => _id; set { _id = value; OnPropertyChanged(nameof(Id)); } }
        public DateTime? CreatedDate { get => _createdDate; set { _createdDate = value; OnPropertyChanged(nameof(CreatedDate)); } }
        public DateTime? ChangedDate { get => _changedDate; set { _changedDate = value; OnPropertyChanged(nameof(ChangedDate)); } }
        public string FieldName { get => _fieldName; set { _fieldName = value; OnPropertyChanged(nameof(FieldName)); } }
        /// <summary>
        /// Raises even when the same value is assigned again, and does not listen to the Hardware's
        /// own changes, so edits inside the Hardware are not announced here.
        /// </summary>
        public Hardware Hardware { get => _hardware; set { _hardware = value; OnPropertyChanged(nameof(Hardware)); } }

        /// <summary>
        /// Removes every PropertyChanged subscriber of this detail.
        /// </summary>
        public void ResetPropertyChangedEvents()
        {
            // After this, setters keep working but notify no one until a handler is added again.
            PropertyChanged = null;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
