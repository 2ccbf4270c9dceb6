namespace SydeBex.Wpf.Enums
{
    /// <summary>
    /// Outcome of a project document upload.
    /// </summary>
    public enum ProjectDocumentErrorEnum
    {
        None,
        Success,
        FileAlreadyOpen,
        FileNameExists
    }
}
