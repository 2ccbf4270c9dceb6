using SydeBex.Wpf.Models.Templates;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Data;

namespace SydeBex.Wpf.View.Templates.TemplateSharing
{
    /// <summary>
    /// Lets the template user flyouts share templates and manage their users without knowing the
    /// template kind.
    /// </summary>
    public interface ITemplateSharingHelper
    {
        CollectionView DataSource { get; }
        Template GetSelectedTemplate();
        Task RemoveUserFromTemplateAsync();
        Task<bool> ShareTemplateAsync();
        Task<List<string>> ShareTemplates();
    }
}
