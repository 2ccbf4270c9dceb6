using SydeBex.Wpf.Models;
using SydeBex.Wpf.Utils;
using Xunit;

namespace SydeBex.Wpf.Tests
{
    public class ProjectRoleTests
    {
        // B5-B9: only a project's admins ("1") may create, edit, lock or delete it; write ("3") and
        // read-only ("2") members may not; a project not saved yet belongs to its creator.
        [Fact]
        public void OnlyAdminMembers_AndTheCreatorOfANewProject_AreAdmins()
        {
            var project = new Project { Id = "p1" };
            project.UsersInProject.Add(new UserInProject { Id = "admin", RoleId = "1" });
            project.UsersInProject.Add(new UserInProject { Id = "writer", RoleId = "3" });
            project.UsersInProject.Add(new UserInProject { Id = "reader", RoleId = "2" });

            Assert.True(ProjectUtil.IsAdmin(project, "admin"));
            Assert.False(ProjectUtil.IsAdmin(project, "writer"));
            Assert.False(ProjectUtil.IsAdmin(project, "reader"));
            Assert.False(ProjectUtil.IsAdmin(project, "stranger"));
            Assert.True(ProjectUtil.IsAdmin(new Project(), "stranger"));
            Assert.False(ProjectUtil.IsAdmin(null, "admin"));
        }
    }
}
