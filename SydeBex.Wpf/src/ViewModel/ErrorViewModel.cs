namespace SydeBex.Wpf.ViewModel
{
    /// <summary>
    /// ErrorViewModel is used for validate error on MitaNor.
    /// </summary>
    public class ErrorViewModel : BaseViewModel
    {
        #region Member Variables
        /// <summary>
        /// Limits exposed for binding: 100 characters for general fields and 250 for comments.
        /// </summary>
        private static readonly int _max_char_length = 100;       
        private static readonly int _max_char_length_comment  = 250;

        private bool _projectLevelError;


        #endregion
        #region Publics

        /// <summary>
        /// Updated event for ProjectLevelError Property.
        /// </summary>
        public bool ProjectLevelError
        {
            get { return _projectLevelError; }
            set
            {
                _projectLevelError = value;
                OnPropertyChanged("ProjectLevelError");
            }
        }

        /// <summary>
        /// Max char lenght property for max char lenth of 100.
        /// </summary>
        public int MAX_CHAR_LENGTH
        {
            get { return _max_char_length; }
        }

        /// <summary>
        /// Max char lenght property for comments, lenth of 250.
        /// </summary>
        public int MAX_CHAR_LENGTH_COMMENT
        {
            get { return _max_char_length_comment; }
        }
        #endregion
        #region Constructors
        public ErrorViewModel()
        {
        }
        #endregion
    }
}
