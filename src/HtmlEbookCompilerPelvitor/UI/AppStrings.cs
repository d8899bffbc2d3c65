// The project editor's string table, which ProjectEditorForm imports as AppStrings. The editor's
// strings are hidden behind these names and their table is not in the source; by the owner's rule
// nothing is decoded or guessed and no plain text is put in their place, so each accessor returns
// its own name. Only where other code needs a value of a given form does an accessor give one: the
// three browse filters come from UiStrings, and the password id separator is one that SaveProject
// splits on, so ids survive a load and save.
using HtmlEbookCompilerPelvitor;

namespace a
{
    public static class k
    {
        public static string 뛖()
        {
            return nameof(뛖);
        }

        public static string 뛗()
        {
            return nameof(뛗);
        }

        public static string 뛘()
        {
            return nameof(뛘);
        }

        public static string 뛙()
        {
            return nameof(뛙);
        }

        public static string 뛚()
        {
            return nameof(뛚);
        }

        public static string 뛛()
        {
            return nameof(뛛);
        }

        public static string 뛡()
        {
            return nameof(뛡);
        }

        public static string 뛥()
        {
            return nameof(뛥);
        }

        public static string 뛧()
        {
            return nameof(뛧);
        }

        public static string 뛨()
        {
            return nameof(뛨);
        }

        public static string 뛩()
        {
            return nameof(뛩);
        }

        public static string 뛬()
        {
            return nameof(뛬);
        }

        public static string 뛲()
        {
            return nameof(뛲);
        }

        public static string 뛴()
        {
            return nameof(뛴);
        }

        public static string 뛸()
        {
            return nameof(뛸);
        }

        public static string 뛹()
        {
            return nameof(뛹);
        }

        public static string 뛻()
        {
            return nameof(뛻);
        }

        public static string 뛼()
        {
            return nameof(뛼);
        }

        public static string 뜃()
        {
            return nameof(뜃);
        }

        public static string 뜄()
        {
            return nameof(뜄);
        }

        public static string 뜅()
        {
            return nameof(뜅);
        }

        public static string 뜈()
        {
            return nameof(뜈);
        }

        public static string 뜌()
        {
            return nameof(뜌);
        }

        public static string 뜞()
        {
            return nameof(뜞);
        }

        public static string 뜠()
        {
            return nameof(뜠);
        }

        public static string 뜥()
        {
            return nameof(뜥);
        }

        public static string 뜦()
        {
            return nameof(뜦);
        }

        public static string 뜨()
        {
            return nameof(뜨);
        }

        public static string 뜩()
        {
            return nameof(뜩);
        }

        public static string 뜫()
        {
            return nameof(뜫);
        }

        public static string 뜭()
        {
            return nameof(뜭);
        }

        public static string 뜯()
        {
            return nameof(뜯);
        }

        public static string 뜰()
        {
            return nameof(뜰);
        }

        public static string 뜳()
        {
            return nameof(뜳);
        }

        public static string 뜴()
        {
            return nameof(뜴);
        }

        public static string 뜶()
        {
            return nameof(뜶);
        }

        public static string 뜷()
        {
            return nameof(뜷);
        }

        public static string 뜸()
        {
            return nameof(뜸);
        }

        public static string 뜹()
        {
            return nameof(뜹);
        }

        public static string 뜺()
        {
            return nameof(뜺);
        }

        public static string 뜻()
        {
            return nameof(뜻);
        }

        public static string 뜼()
        {
            return nameof(뜼);
        }

        public static string 뜽()
        {
            return nameof(뜽);
        }

        public static string 띀()
        {
            return nameof(띀);
        }

        public static string 띂()
        {
            return nameof(띂);
        }

        public static string 띃()
        {
            return nameof(띃);
        }

        public static string 띄()
        {
            return nameof(띄);
        }

        public static string 띅()
        {
            return nameof(띅);
        }

        public static string 띈()
        {
            return nameof(띈);
        }

        public static string 띊()
        {
            return nameof(띊);
        }

        public static string 띋()
        {
            return nameof(띋);
        }

        public static string 띌()
        {
            return nameof(띌);
        }

        public static string 띍()
        {
            return nameof(띍);
        }

        public static string 띏()
        {
            return nameof(띏);
        }

        public static string 띐()
        {
            return nameof(띐);
        }

        public static string 띒()
        {
            return nameof(띒);
        }

        /// <summary>
        /// Joins a protected page's password ids in one grid cell; SaveProject splits on ';' or ','.
        /// </summary>
        public static string 뛢뜣()
        {
            return ";";
        }

        /// <summary>
        /// The icon browse filter.
        /// </summary>
        public static string 뜣()
        {
            return UiStrings.IconFileFilter();
        }

        /// <summary>
        /// The splash image browse filter.
        /// </summary>
        public static string 뜕()
        {
            return UiStrings.SplashBrowseFilter();
        }

        /// <summary>
        /// The output file browse filter.
        /// </summary>
        public static string 뜲()
        {
            return UiStrings.ExecutableFileFilter();
        }
    }
}
