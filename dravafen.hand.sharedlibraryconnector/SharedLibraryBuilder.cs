/*
 * Reads a script file from a folder and appends SharedLibWrapper.js from the same folder,
 * returning the combined text as one string. Build is the only entry point; a missing file
 * surfaces as the exception thrown by File.OpenText.
 */
using System.IO;
using System.Linq;
using System.Text;

namespace dravafen.hand.sharedlibraryconnector
{
    public class SharedLibraryBuilder
    {
        public string Build(string filePath, string fileName)
        {
            var lib = BuildFile(filePath, fileName);
            AppendWrapper(lib, filePath);
            return lib.ToString();
        }

        private StringBuilder BuildFile(string filePath, string fileName)
        {
            var filePathName = filePath + "/" + fileName;
            var js = new StringBuilder();

            using (StreamReader reader = File.OpenText(filePathName))
            {
                js.Append(reader.ReadToEnd());
            }

            return js;
        }

        private void AppendWrapper(StringBuilder js, string path)
        {
            // The blank line keeps the wrapper from starting on the library's last line when that
            // text lacks a trailing newline.
            js.AppendLine("");

            using (StreamReader reader = File.OpenText(Path.Combine(path, "SharedLibWrapper.js")))
            {
                js.Append(reader.ReadToEnd());
            }
        }
    }
}
