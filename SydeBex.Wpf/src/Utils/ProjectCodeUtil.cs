using SydeBex.Wpf.Models;
using System.Collections.Generic;
using System.Linq;

namespace SydeBex.Wpf.Utils
{
    /// <summary>
    /// Rules of ProjectCodeViewModel that need no server: which codes the lists show, which system
    /// codes a project lacks, and which project codes no door or package uses. Codes match by field
    /// name and name, both compared exactly.
    /// </summary>
    public static class ProjectCodeUtil
    {
        /// <summary>
        /// The project codes, then the system codes. A system code that a project code of the same
        /// field and name stands for is Invisible, so the list shows each code once.
        /// </summary>
        public static List<CodeDetail> BuildCodeDetails(IEnumerable<ProjectCodeDetail> projectCodes, IEnumerable<SystemCodeDetail> systemCodes)
        {
            var codes = projectCodes.Select(p => new CodeDetail
            {
                Id = p.Id,
                FieldName = p.FieldName,
                Name = p.Name,
                Description = p.Description,
                IsProjectCode = true
            }).ToList();
            var projectKeys = new HashSet<string>(codes.Select(c => Key(c.FieldName, c.Name)));
            codes.AddRange(systemCodes.Select(s => new CodeDetail
            {
                Id = s.Id,
                FieldName = s.FieldName,
                Name = s.Name,
                Description = s.Description,
                Invisible = projectKeys.Contains(Key(s.FieldName, s.Name))
            }));
            return codes;
        }

        public static ProjectCodeDetail FindProjectCode(IEnumerable<ProjectCodeDetail> projectCodes, string fieldName, string name)
        {
            return projectCodes.FirstOrDefault(p => p.FieldName == fieldName && p.Name == name);
        }

        public static SystemCodeDetail FindSystemCode(IEnumerable<SystemCodeDetail> systemCodes, string fieldName, string name)
        {
            return systemCodes.FirstOrDefault(s => s.FieldName == fieldName && s.Name == name);
        }

        /// <summary>
        /// The system codes that have no project code of the same field and name yet.
        /// </summary>
        public static List<SystemCodeDetail> GetMissingSystemCodes(IEnumerable<ProjectCodeDetail> projectCodes, IEnumerable<SystemCodeDetail> systemCodes)
        {
            var projectKeys = new HashSet<string>(projectCodes.Select(p => Key(p.FieldName, p.Name)));
            return systemCodes.Where(s => !projectKeys.Contains(Key(s.FieldName, s.Name))).ToList();
        }

        /// <summary>
        /// Project codes whose name no holder (door or door package) has in the code's field and no
        /// hardware package has in the matching hardware detail.
        /// </summary>
        public static List<ProjectCodeDetail> GetUnusedProjectCodes(IEnumerable<ProjectCodeDetail> projectCodes, IEnumerable<object> fieldHolders, IEnumerable<HardwarePackage> hardwarePackages)
        {
            var codes = projectCodes.ToList();
            var holders = fieldHolders.ToList();
            var packages = hardwarePackages.ToList();
            var usedValues = new Dictionary<string, HashSet<string>>();
            foreach (var field in codes.Select(c => c.FieldName).Where(f => !string.IsNullOrEmpty(f)).Distinct())
            {
                usedValues[field] = new HashSet<string>(holders.Select(h => ObjectUtil.GetPropertyInfo(h, field)?.ToString())
                    .Concat(packages.Select(p => HardwareValueAt(p, field)))
                    .Where(v => v != null));
            }
            return codes.Where(c => string.IsNullOrEmpty(c.FieldName) || c.Name == null || !usedValues[c.FieldName].Contains(c.Name)).ToList();
        }

        /// <summary>
        /// The value of a hardware field such as "H1.Surf" in a package, read from the detail named
        /// by the part before the dot; a field without a dot gives the Content.
        /// </summary>
        public static string HardwareValueAt(HardwarePackage package, string fieldName)
        {
            var parts = fieldName.Split('.');
            var detail = package.HardwarePackageDetails?.FirstOrDefault(d => d.FieldName == parts[0]);
            return detail?.Hardware == null ? null : ObjectUtil.GetPropertyInfo(detail.Hardware, parts.Length > 1 ? parts[1] : "Content")?.ToString();
        }

        public static string Key(string fieldName, string name)
        {
            return fieldName + "\n" + name;
        }
    }
}
