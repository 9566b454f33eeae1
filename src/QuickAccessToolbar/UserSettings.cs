/*
 * Keeps the quick access toolbar's item list and on-top flag and stores them in
 * QuickAccessToolbar.xml in the application data directory. The constructor runs LoadSettings,
 * which reads the file or, when the file cannot be read, writes a new one from the defaults.
 * Changing QuickAccessToolbarOnTop writes just that element back to the file at once. Save
 * rewrites the whole file from memory, while Load and Reset replace the items in memory. Reading
 * errors give a null root, and failed writes are ignored.
 */
using Talnonex.Utilities.Interfaces;
using Talnonex.Utilities.XMLProcessing;
using Talnonex.WPF.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace WPFUserControlLibrary.QuickAccessToolbar
{
    /// <summary>
    /// Provides saving and loading of the quick access toolbar settings to the
    /// QuickAccessToolbar.xml file in the application data directory.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// Items exposes this same list, and Load clears and refills it, so callers holding Items
        /// see the changes.
        /// </summary>
        private List<string> _items;

        public IAppInfoProvider ApplicationInfoProvider { get;}

        private const string rootElementName = "QuickAccessToolbarUserSettings";
        private const string DefaultQuickAccessToolbarOnTopElementName = "DefaultQuickAccessToolbarOnTop";
        private List<string> DefaultItems { get; }
        /// <summary>
        /// Not reassigned anywhere in the class, so the stored default element is always written as
        /// true.
        /// </summary>
        private bool DefaultQuickAccessToolbarOnTopValue = true;
        private const string QuickAccessToolbarOnTopElementName = "QuickAccessToolbarOnTop";
        private const string QuickAccessToolBarSettingsElementName = "QuickAccessToolBarSettings";
        private const string ItemElementName = "Item";

        private string DirectoryPath
        {
            get
            {
                return ApplicationInfoProvider.Info.ApplicationDataDirectory;
            }
        }
        /// <summary>
        /// The directory string is joined to the file name with no separator added, so
        /// ApplicationDataDirectory must end with one for the file to land inside that directory.
        /// </summary>
        private string SettingsFileName
        {
            get
            {
                return $"{DirectoryPath}QuickAccessToolbar.xml";
            }
        }

        private bool quickAccessToolbarOnTop;
        public bool QuickAccessToolbarOnTop
        {
            get
            {
                return quickAccessToolbarOnTop;
            }
            set
            {
                // Only a real change touches the disk: the file is read again, the element is
                // updated or added as lowercase "true" or "false", and the file is saved. If the
                // file cannot be read, the new value stays in memory only, and a failed save is
                // ignored.
                if (quickAccessToolbarOnTop != value)
                {
                    quickAccessToolbarOnTop = value;

                    // Save to XML
                    XmlDocument doc;
                    var rootElement = InitSettingsXml(out doc);

                    if (rootElement != null)
                    {
                        var quickAccessToolbarOnTopElement = rootElement.SelectSingleNode(QuickAccessToolbarOnTopElementName);
                        if (quickAccessToolbarOnTopElement != null)
                        {
                            quickAccessToolbarOnTopElement.InnerText = value.ToString().ToLower();
                        }
                        else
                        {
                            rootElement.AddElement(QuickAccessToolbarOnTopElementName, value);
                        }

                        try
                        {
                            doc.Save(SettingsFileName);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        public IList<string> Items
        {
            get
            {
                return _items;
            }
        }

        public UserSettings(IAppInfoProvider applicationInfoProvider, List<string> defaultItems = null)
        {
            this.ApplicationInfoProvider = applicationInfoProvider;

            this.DefaultItems = defaultItems == null ? new List<string>() : defaultItems;

            _items = new List<string>();

            LoadSettings();
        }

        /// <summary>
        /// Reads the items and flag from the file again. Unlike LoadSettings, it goes through the
        /// property setter, so a flag that differs from the current value is written back. If the
        /// file cannot be read, Items stays empty and the flag is unchanged.
        /// </summary>
        public void Load()
        {
            Items.Clear();

            // Load from XML
            XmlDocument doc;
            var rootElement = InitSettingsXml(out doc);

            if (rootElement != null)
            {
                var quickAccessToolbarOnTopValue = rootElement.GetNullableBoolElementValue(QuickAccessToolbarOnTopElementName);
                if (quickAccessToolbarOnTopValue.HasValue) // if we have a root property with new bool value
                {
                    QuickAccessToolbarOnTop = quickAccessToolbarOnTopValue.Value;
                }
                else // otherwise fall back to the default value
                {
                    // A missing current element falls back to the stored default element, and to
                    // false when that element is missing too.
                    QuickAccessToolbarOnTop = rootElement.GetBoolElementValue(DefaultQuickAccessToolbarOnTopElementName, false);
                }

                var settingsElement = rootElement.GetSingleElement(QuickAccessToolBarSettingsElementName);
                if (settingsElement != null)
                {
                    foreach (var item in settingsElement.GetElementList(ItemElementName))
                    {
                        Items.Add(item.InnerText);
                    }
                }
            }            
        }

        /// <summary>
        /// Creates the directory if needed and overwrites the file (FileMode.Create) with indented
        /// XML. Any error is ignored, and the finally block closes the writer and the stream
        /// whether or not saving worked.
        /// </summary>
        public static void CreateXml(XmlDocument xmlDoc, string directoryPath, string fileName)
        {
            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            XmlTextWriter xmlWriter = null;
            FileStream fileWriter = null;
            try
            {
                fileWriter = new FileStream(fileName, FileMode.Create);
                xmlWriter = new XmlTextWriter(fileWriter, null);
                xmlWriter.Formatting = Formatting.Indented;
                xmlDoc.Save(xmlWriter);
            }
            catch (Exception)
            {
            }
            finally
            {
                xmlWriter?.Close();
                fileWriter?.Close();
            }
        }

        /// <summary>
        /// Builds a fresh document with the default flag, the current flag and every item in order,
        /// and replaces the whole file with it.
        /// </summary>
        public void Save()
        {
            XmlDocument doc = new XmlDocument();

            var rootElement = doc.CreateElement(rootElementName);

            rootElement.AddElement(DefaultQuickAccessToolbarOnTopElementName, DefaultQuickAccessToolbarOnTopValue);
            rootElement.AddElement(QuickAccessToolbarOnTopElementName, QuickAccessToolbarOnTop);

            var settingsElement = rootElement.AddElement(QuickAccessToolBarSettingsElementName);
            foreach (var item in Items)
            {
                settingsElement.AddElement(ItemElementName, item);
            }

            doc.AppendChild(rootElement);

            CreateXml(doc, DirectoryPath, SettingsFileName);
        }

        /// <summary>
        /// Restores the default items in memory only; they reach the file on the next Save. The
        /// flag comes from the stored default element, or false if that is missing, and is set
        /// through the setter, which writes it to the file when it changes.
        /// </summary>
        public void Reset()
        {
            _items.Clear();

            foreach (var defaultItem in DefaultItems)
            {
                _items.Add(defaultItem);
            }

            // reset
            XmlDocument doc;
            var rootElement = InitSettingsXml(out doc);
            QuickAccessToolbarOnTop = rootElement.GetBoolElementValue(DefaultQuickAccessToolbarOnTopElementName, false); // reset OnTop value back to default
        }

        /// <summary>
        /// Always returns a new document through doc. The result is the root element, or null if
        /// the file is missing, cannot be parsed, or has a root not named
        /// QuickAccessToolbarUserSettings.
        /// </summary>
        public XmlElement InitSettingsXml(out XmlDocument doc)
        {
            doc = new XmlDocument();
            try
            {
                doc.Load(SettingsFileName);
                return doc.SelectSingleNode(rootElementName) as XmlElement;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Used by the constructor and sets the field directly, so nothing is saved during loading.
        /// A missing file is created from the defaults without a current on-top element, so later
        /// loads fall back to the stored default; the defaults are also taken in memory.
        /// </summary>
        public void LoadSettings()
        {
            // Load from XML
            XmlDocument doc;
            var rootElement = InitSettingsXml(out doc);

            if (rootElement != null)
            {
                var quickAccessToolbarOnTopValue = rootElement.GetNullableBoolElementValue(QuickAccessToolbarOnTopElementName);
                if (quickAccessToolbarOnTopValue.HasValue) // if we have a root property with new bool value
                {
                    quickAccessToolbarOnTop= quickAccessToolbarOnTopValue.Value;
                }
                else // otherwise fall back to the default value
                {
                    quickAccessToolbarOnTop = rootElement.GetBoolElementValue(DefaultQuickAccessToolbarOnTopElementName, false);
                }

                var settingsElement = rootElement.GetSingleElement(QuickAccessToolBarSettingsElementName);
                if (settingsElement != null)
                {
                    foreach (var item in settingsElement.GetElementList(ItemElementName))
                    {
                        // Items are appended without clearing first, which relies on _items being
                        // empty, as it is right after construction.
                        _items.Add(item.InnerText);
                    }
                }
            }
            else // The xml file was not present. Save the new xml file and continue
            {
                // build document
                XmlDocument newDoc = new XmlDocument();

                var newRootElement = newDoc.CreateElement(rootElementName);

                newRootElement.AddElement(DefaultQuickAccessToolbarOnTopElementName, DefaultQuickAccessToolbarOnTopValue);

                var settingsElement = newRootElement.AddElement(QuickAccessToolBarSettingsElementName);
                foreach (string item in DefaultItems)
                {
                    settingsElement.AddElement(ItemElementName, item);
                }

                newDoc.AppendChild(newRootElement);

                // save document
                CreateXml(newDoc, DirectoryPath, SettingsFileName);

                // Items and flag take the defaults whether or not the write above succeeded.
                _items.AddRange(DefaultItems);
                quickAccessToolbarOnTop = DefaultQuickAccessToolbarOnTopValue;
            }
        }
    }
}
