/*
 * Assembles the standard report header from the logged-in user, that user's company and the
 * current project, all found through VML. The left side holds a company block followed by a user
 * block, and the right side holds a project block. Each block is filled line by line through
 * AddLineToContentBlock, which decides whether a line is kept.
 */
using SydeBex.Wpf.Models;
using SydeBex.Wpf.Models.ExcelExport;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.ViewModel.ExportToExcel
{
    public class HeaderContentBuilder
    {
        public ContentHeader GetStandardContentHeader()
        {
            return new ContentHeader()
            {
                LeftHeader = new List<HeaderContentBlock>()
                {
                    GetCompanyDetailsBlock(),
                    GetUserDetailsBlock()
                },
                RightHeader = new List<HeaderContentBlock>()
                {
                    GetProjectDetailsContentBlock()
                }
            };
        }

        /// <summary>
        /// Gives an empty block when no company is found for the user.
        /// </summary>
        private HeaderContentBlock GetCompanyDetailsBlock()
        {
            var user = VML.UserViewModel.LoggedInUser;
            var company = GetUserCompany(user);

            var accumulator = new HeaderContentBlock();

            // company name
            if (company != null)
            {
                AddLineToContentBlock(null, company.Name, accumulator);
                AddLineToContentBlock(null, company.Adress1, accumulator);
                AddLineToContentBlock(null, company.Adress2, accumulator);
                AddLineToContentBlock(null, company.PostNo, accumulator);
                AddLineToContentBlock(null, company.City, accumulator);
            }

            return accumulator;
        }

        /// <summary>
        /// Searches the loaded Companies for one whose Users include the user's Id. When Companies
        /// is null, it asks CompaniesViewModel for the company by user Id instead.
        /// </summary>
        private Company GetUserCompany(User user)
        {
            return VML.CompaniesViewModel.Companies == null
                ? VML.CompaniesViewModel.GetCompanyByUserId(user.Id)
                : VML.CompaniesViewModel.Companies.FirstOrDefault(c => c.Users.Any(u => u.UserId.Equals(user.Id)));
        }
  
        private HeaderContentBlock GetUserDetailsBlock()
        {
            var accumulator = new HeaderContentBlock();
            var user = VML.UserViewModel.LoggedInUser;

            AddLineToContentBlock(null,user.Name, accumulator);
            AddLineToContentBlock(null, user.Email, accumulator);

            return accumulator;
        }

        /// <summary>
        /// Untitled lines are added only when the value is non-empty, so missing address parts or a
        /// missing email leave no blank lines. Titled lines are always added, even with an empty
        /// value.
        /// </summary>
        private void AddLineToContentBlock(string title, string value, HeaderContentBlock contentBlock)
        {
            if (string.IsNullOrEmpty(title))
            {
                if (!string.IsNullOrEmpty(value))
                {
                    contentBlock.Add(new HeaderContentLine() { Value = value });
                }
                return;
            }

            contentBlock.Add(new HeaderContentLine() { Title = title, Value = value });
        }

        /// <summary>
        /// Every line here has a localized title, so all three lines always appear, even when
        /// project values are empty.
        /// </summary>
        private HeaderContentBlock GetProjectDetailsContentBlock()
        {
            var accumulator = new HeaderContentBlock();
            var project = VML.ProjectViewModel.CurrentProject;
            AddLineToContentBlock(Properties.AppStrings.ProjectName, project.Name, accumulator);
            AddLineToContentBlock(Properties.AppStrings.Architect, project.Architect, accumulator);
            AddLineToContentBlock(Properties.AppStrings.Revision, project.Revision, accumulator);

            return accumulator;
        }
    }
}
