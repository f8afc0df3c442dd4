/*
 * Reads text resources embedded in the calling assembly, and copies a list of them out to files on
 * disk. Resource names are formed as location plus "." plus file name. A missing resource makes
 * Get throw, while ExtractEmbeddedResource logs a warning and continues with the next file.
 */
using log4net;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace eu.valrelio.vxo.Common
{
    public class GetResources
    {
        private static readonly ILog logger = LogManager.GetLogger("Common");

        public static string Get(string resourceLocation, string fileName)
        {
            string resourceName = resourceLocation + "." + fileName;

            // GetCallingAssembly resolves to the assembly of the method that called Get, so
            // resources are looked up there and not in this assembly. The text is read with
            // StreamReader's default encoding detection.
            using (Stream resourceStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
            {
                if (resourceStream != null)
                {
                    using (StreamReader reader = new StreamReader(resourceStream))
                    {
                        return reader.ReadToEnd();
                    }
                }

            }
            // Only the bare file name, not the full resource name, is put in the exception.
            throw new FileNotFoundException(fileName);
        }

        /// <summary>
        /// Write embedded resources to specified folder
        /// </summary>
        /// <param name="outputDir"></param>
        /// <param name="resourceLocation"></param>
        /// <param name="files"></param>
        public static void ExtractEmbeddedResource(string outputDir, string resourceLocation, List<string> files)
        {
            foreach (string file in files)
            {
                string resourceName = resourceLocation + "." + file;
                using (Stream resourceStream = Assembly.GetCallingAssembly().GetManifestResourceStream(resourceName))
                {
                    // The warning is the only trace of a skipped file, and the method does not
                    // report which files were written.
                    if (resourceStream == null)
                    {
                        if (logger.IsWarnEnabled)
                        {
                            logger.Warn("Resource not found: " + resourceName);
                        }
                        continue;
                    }
                    // FileMode.Create overwrites any existing file of the same name. outputDir
                    // must already exist, since no directory is created here.
                    using (FileStream fs = new FileStream(Path.Combine(outputDir, file), FileMode.Create))
                    {
                        resourceStream.CopyTo(fs);
                        fs.Flush();
                        fs.Close();
                    }
                    resourceStream.Close();
                }
            }
        }
    }
}
