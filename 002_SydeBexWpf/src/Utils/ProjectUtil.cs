using SydeBex.Wpf.Models;
using System.Linq;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Project rules that need no view: the roles a user holds in a project.
    /// </summary>
    public static class ProjectUtil
    {
        /// <summary>
        /// Project roles (UserInProject.RoleId): "1" admin, "3" write, "2" read-only.
        /// </summary>
        public const string AdminRole = "1";

        /// <summary>
        /// True when the user is an admin member of the project, or when the project is not saved
        /// yet (no Id): its creator becomes its admin.
        /// </summary>
        public static bool IsAdmin(Project project, string userId)
        {
            if (project == null)
                return false;
            return project.Id == null || project.UsersInProject.Any(u => u.Id == userId && u.RoleId == AdminRole);
        }
    }
}
