/*
 * Infers XSD schemas from XML documents and saves them as files from a WPF window. The Generate
 * click handler reads the input box and picks a route: a path ending in .xml goes to the
 * single-file route, and any other path is treated as a folder whose .xml files are processed one
 * after another. Both routes check the output-folder box and then call GenerateXSD. GenerateXSD
 * shows its own message on failure and returns null, and callers use that null to stop and to skip
 * the success message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Schema;

namespace XMLSchemaGenerator_DallaDex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The .xml test ignores case, so "DATA.XML" takes the single-file route. A path with any
        /// other extension, or none, is treated as a folder.
        /// </summary>
        private void OnGenerateXSD_Click(object sender, RoutedEventArgs e)
        {
            string inputPath = InputPath.Text;
            // Only null or empty text is caught here. A path of spaces falls through to the folder
            // route, where Directory.Exists rejects it.
            if (string.IsNullOrEmpty(inputPath))
            {
                MessageBox.Show("Input Path is Empty. Please Enter the Valid Input file or folder path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            else if (inputPath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) == true)
            {
                SingleXSDGeneration(inputPath);
            }
            else
            {
                XSDGenerationFromFolderPath(inputPath);
            }
        }

        /// <summary>
        /// Directory.GetFiles has no pattern and does not recurse, so only files directly in the
        /// folder are listed. The extension filter below then picks the XML files.
        /// </summary>
        private void XSDGenerationFromFolderPath(string inputPath)
        {
            try
            {
                if (Directory.Exists(inputPath))
                {
                    string[] filePaths = Directory.GetFiles(inputPath);
                    if (filePaths != null)
                    {
                        // xmlFileName stays empty when no .xml file matched, which is how the
                        // check after the loop reports "no XML files". completed turns false only
                        // when the loop breaks early.
                        string xmlFileName = string.Empty;
                        bool completed = true;
                        foreach (var ip_file in filePaths)
                        {
                            if (ip_file.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                            {
                                xmlFileName = ip_file;
                                // The output box is checked only once an XML file is found. A
                                // folder without XML files therefore reports that, even when the
                                // output box is empty.
                                string outputPath = OutputPath.Text;
                                if (string.IsNullOrEmpty(outputPath))
                                {
                                    MessageBox.Show("Output Path is Empty. Please Enter the Valid Output folder path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    completed = false;
                                    break;
                                }
                                else if (Directory.Exists(outputPath))
                                {
                                    // A null result means GenerateXSD has already shown its error.
                                    // The break skips the remaining files, but schemas written for
                                    // earlier files stay on disk.
                                    outputPath = GenerateXSD(xmlFileName, outputPath);
                                    if (outputPath != null)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        completed = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Output Path is Invalid! Please enter the valid Output path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                                    completed = false;
                                    break;
                                }
                            }
                        }
                        // For example, with a.xml and b.xml where b fails, xmlFileName is set and
                        // completed is false, so neither message appears here.
                        if (string.IsNullOrEmpty(xmlFileName))
                        {
                            MessageBox.Show("No XML files found in input path! Please enter the valid input path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else if (completed == true)
                        {
                            MessageBox.Show("XSD Files generated successfully!\nCheck for files in " + OutputPath.Text, "Generation Successful!", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show("No XML files found in input path! Please enter the valid input path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                }
                else
                {
                    MessageBox.Show("Input Directory does not exist! Please enter the valid input path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);

                }
            }
            catch (Exception ex)
            {
                // Errors from the directory calls themselves, such as a denied listing, are shown
                // with their own text only.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reached only for paths ending in .xml. The success message appears only when GenerateXSD
        /// returns a path.
        /// </summary>
        private void SingleXSDGeneration(string inputPath)
        {
            try
            {
                if (File.Exists(inputPath))
                {
                    string outputPath = OutputPath.Text;
                    if (string.IsNullOrEmpty(outputPath))
                    {
                        MessageBox.Show("Output Path is Empty. Please Enter the Valid Output folder path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    else if (Directory.Exists(outputPath))
                    {
                        outputPath = GenerateXSD(inputPath, outputPath);
                        if (outputPath != null)
                        {
                            // The message names the output folder from the box, not the file path
                            // that GenerateXSD returned.
                            MessageBox.Show("XSD Files generated successfully!\nCheck for files in " + OutputPath.Text, "Generation Successful!", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Output Path is Invalid! Please enter the valid Output path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                }
                else
                {
                    MessageBox.Show("Input file does not exist! Please enter the valid input path", "Warning!", MessageBoxButton.OK, MessageBoxImage.Warning);

                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }


        }
        /// <summary>
        /// Returns the full path of the main .xsd file, or null after showing a message box. Every
        /// failure is reported inside this method, so callers only test for null.
        /// </summary>
        private static string GenerateXSD(string inputFilePath, string outputPath)
        {
            try
            {
                XmlReader xreader = null;
                string xsd = string.Empty;
                try
                {
                    // Any exception from Create is shown with the too-long wording. Errors in the
                    // document's content surface later, during InferSchema, and reach the outer
                    // catch.
                    xreader = XmlReader.Create(inputFilePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Input path is to long!\n" + ex.Message, "Input is too Long", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return null;
                }
                var inference = new XmlSchemaInference();
                var schemas = new List<XmlSchema>();
                // The reader is closed once the schemas are inferred, also when inference throws.
                using (xreader)
                {
                    schemas.AddRange(inference.InferSchema(xreader).Schemas().Cast<XmlSchema>());
                }
                // A document whose elements use several namespaces infers one schema for each: the
                // first is written as NAME.xsd, the others as NAME_1.xsd, NAME_2.xsd and so on, and
                // each import names the file of its namespace's schema.
                var xsds = new List<string>();
                foreach (XmlSchema schema in schemas)
                {
                    foreach (XmlSchemaImport import in schema.Includes)
                    {
                        // For input orders.xml with three inferred schemas, an import whose
                        // namespace belongs to the schema at index 2 gets "orders_2.xsd", and
                        // index 0 gets "orders.xsd".
                        int index = schemas.FindIndex(s => s.TargetNamespace == import.Namespace);
                        import.SchemaLocation = Path.ChangeExtension(Path.GetFileName(inputFilePath), null) + (index == 0 ? "" : "_" + index) + ".xsd";
                    }
                    using (var sw = new StringWriter())
                    {
                        // The XmlWriter is disposed before sw.ToString() so that its buffered
                        // output is flushed into the StringWriter. Reading earlier could return
                        // truncated text.
                        using (var xw = XmlWriter.Create(sw))
                        {
                            schema.Write(xw);
                        }
                        xsd = sw.ToString();
                        // A line break is added after every ">" so the saved schema is not all on
                        // one line.
                        xsds.Add(xsd.Replace(">", ">\n"));
                    }
                }
                // The first inferred schema becomes the main file. An empty list would throw here
                // and land in the outer catch.
                xsd = xsds[0];

                string outputFile = Path.GetFileName(inputFilePath);
                // The schema is named as the input file with its extension changed to .xsd.
                outputFile = Path.ChangeExtension(outputFile, ".xsd");
                // The path is joined with a backslash, so C:\out and data.xml give
                // C:\out\data.xsd.
                outputPath = outputPath + "\\" + outputFile;
                // Both branches end in WriteAllText, which replaces an existing file. The schema
                // text is saved as UTF-16.
                if (File.Exists(outputPath))
                {
                    File.WriteAllText(outputPath, xsd, System.Text.Encoding.Unicode);
                }
                else
                {
                    File.Create(outputPath).Dispose();
                    File.WriteAllText(outputPath, xsd, System.Text.Encoding.Unicode);
                }
                // Stripping ".xsd" from C:\out\data.xsd and appending "_1.xsd" gives
                // C:\out\data_1.xsd, which matches the names the imports were given above.
                for (int i = 1; i < xsds.Count; i++)
                {
                    File.WriteAllText(Path.ChangeExtension(outputPath, null) + "_" + i + ".xsd", xsds[i], System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // Catches malformed XML, inference failures and file-write errors. The null return
                // tells the caller to stop.
                MessageBox.Show(ex.Message);
                return null;
            }

            return outputPath;
        }

    }
}
