/*
 * Saves and loads a ProjectModel as JSON through DataContractJsonSerializer. Both directions run
 * EnsureDefaults, so after either call the nested settings and lists are non-null. Save fills them
 * in on the caller's object before writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using HtmlEbookCompilerPelvitor.Models;

namespace HtmlEbookCompilerPelvitor.Services
{
    public sealed class ProjectStorageService
    {
        public const string ProjectExtension = ".pelvitor";

        public void Save(string path, ProjectModel project)
        {
            if (project == null)
            {
                throw new ArgumentNullException(nameof(project));
            }

            EnsureDefaults(project);

            var serializer = new DataContractJsonSerializer(typeof(ProjectModel));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, project);
                // The serializer writes UTF-8 bytes, which are decoded and written back with
                // Encoding.UTF8. That encoding puts a byte order mark at the start of the file,
                // and File.ReadAllText in Load skips the mark.
                File.WriteAllText(path, Encoding.UTF8.GetString(stream.ToArray()), Encoding.UTF8);
            }
        }

        public ProjectModel Load(string path)
        {
            var json = File.ReadAllText(path, Encoding.UTF8);
            var serializer = new DataContractJsonSerializer(typeof(ProjectModel));

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                var project = (ProjectModel)serializer.ReadObject(stream);
                EnsureDefaults(project);
                return project;
            }
        }

        /// <summary>
        /// Null is passed over rather than rejected, so Load returns whatever ReadObject produced,
        /// null included.
        /// </summary>
        private static void EnsureDefaults(ProjectModel project)
        {
            if (project == null)
            {
                return;
            }

            // Missing UI settings and theme take the values a freshly constructed ProjectModel
            // starts with, so a file saved without them loads with those defaults.
            project.RuntimeUi = project.RuntimeUi ?? new ProjectModel().RuntimeUi;
            project.RuntimeUi.Theme = project.RuntimeUi.Theme ?? new ProjectModel().RuntimeUi.Theme;
            project.Rebranding = project.Rebranding ?? new RebrandingSettings();
            project.PasswordRules = project.PasswordRules ?? new List<PasswordRule>();
            project.ProtectedPages = project.ProtectedPages ?? new List<ProtectedPageRule>();
            project.TableOfContents = project.TableOfContents ?? new List<TableOfContentsItem>();
        }
    }
}
