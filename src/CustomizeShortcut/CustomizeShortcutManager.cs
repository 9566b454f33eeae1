/*
 * Keeps user-customized keyboard shortcuts per command Id and persists them in an XML file under
 * the application data directory. The in-memory dictionary is the working copy: loading replaces
 * it from the file and saving writes it out. Both then rebuild the supplied InputBindingCollection
 * by matching Ids against CommandItemVM entries in AvailableCommands. Reset deletes the file,
 * writes the default document if no readable file remains, and reloads. Shortcut strings are bound
 * as KeyGesture where possible and as AnyKeyGesture otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using Talnonex.Utilities.XMLProcessing;
using Talnonex.WPF.Interfaces;

using WPFUserControlLibrary.QuickAccessToolbar;
using CommandItemVM = WPFUserControlLibrary.QuickAccessToolbar.CommandItemVM;

namespace WPFUserControlLibrary.CustomizeShortcut
{
    public class CustomizeShortcutManager
    {
        private const string ShortcutSettingsRootElementName = "ShortcutSettings";
        private const string CommandsElementName = "Commands";
        private const string CommandElementName = "Command";
        private const string IdElementName = "Id";
        private const string ShortcutsElementName = "Shortcuts";
        private const string ShortcutElementName = "Shortcut";

        public IAppInfoProvider ApplicationInfoProvider { get; }

        /// <summary>
        /// This must be assigned before UpdateInputBindings runs with any stored shortcuts, because
        /// the binding loop enumerates it.
        /// </summary>
        public ObservableCollection<ItemViewModelBase> AvailableCommands;

        private System.Windows.Input.InputBindingCollection InputBindings { get; }

        string DirectoryPath => ApplicationInfoProvider.Info.ApplicationDataDirectory;
        /// <summary>
        /// The path is built by plain concatenation, so DirectoryPath must end with a path
        /// separator for the file to land inside that directory.
        /// </summary>
        private string SettingsCustomizeShortcutFileName => $"{DirectoryPath}ShortcutSettings.xml";

        private XmlDocument DefaultShortcutSettings { get; }

        public CustomizeShortcutManager(IAppInfoProvider applicationInfoProvider,
            XmlDocument defaultShortcutSettings, System.Windows.Input.InputBindingCollection inputBindings)
        {
            ApplicationInfoProvider = applicationInfoProvider;
            DefaultShortcutSettings = defaultShortcutSettings;
            InputBindings = inputBindings;
            CustomizeShortcutItems = new Dictionary<string, IList<string>>();
        }

        /// <summary>
        /// Maps a command Id to its shortcut strings. The same instance lives for the manager's
        /// lifetime, so callers holding it see loads and edits.
        /// </summary>
        public IDictionary<string, IList<string>> CustomizeShortcutItems { get;}

        /// <summary>
        /// Serializes every dictionary entry as Commands/Command with Id and Shortcuts children
        /// under a ShortcutSettings root, writes the file, then applies the same entries to the
        /// input bindings.
        /// </summary>
        public void SaveCustomizeShortcut()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(ShortcutSettingsRootElementName);

            XmlElement commandElement = root.AddElement(CommandsElementName);
            foreach (KeyValuePair<string, IList<string>> items in CustomizeShortcutItems)
            {
                XmlElement itemElement = doc.CreateElement(CommandElementName);
                itemElement.AddElement(IdElementName, items.Key);
                // A null list writes a Command with no Shortcuts element; loading that file gives
                // the command an empty list.
                if (items.Value != null)
                {
                    XmlElement shortcutElement = doc.CreateElement(ShortcutsElementName);
                    foreach (string shortcutStr in items.Value)
                        shortcutElement.AddElement(ShortcutElementName, shortcutStr);

                    itemElement.AppendChild(shortcutElement);
                }

                commandElement.AppendChild(itemElement);
            }

            doc.AppendChild(root);
            UserSettings.CreateXml(doc, DirectoryPath, SettingsCustomizeShortcutFileName);

            UpdateInputBindings();
        }

        /// <summary>
        /// Returns the ShortcutSettings root of the saved file and hands out the loaded document.
        /// Any load failure, such as a missing file or malformed XML, or a different root name
        /// gives null.
        /// </summary>
        public XmlElement InitSettingsCustomizeShortcutXml(out XmlDocument doc)
        {
            doc = new XmlDocument();
            try
            {
                doc.Load(SettingsCustomizeShortcutFileName);
                if (doc.SelectSingleNode(ShortcutSettingsRootElementName) is XmlElement root)
                    return root;
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// With no readable file the dictionary stays empty, and the bindings are still rebuilt,
        /// which clears them.
        /// </summary>
        public void CustomizeShortcutLoad()
        {
            CustomizeShortcutItems.Clear();
            XmlElement settingsCustomizeShortcutElement = InitSettingsCustomizeShortcutXml(out XmlDocument _);

            if (settingsCustomizeShortcutElement != null)
            {
                XmlElement commandsElement = settingsCustomizeShortcutElement.GetSingleElement(CommandsElementName);

                if (commandsElement != null)
                {
                    foreach (XmlElement commandElement in commandsElement.GetElementList(CommandElementName))
                    {
                        string id = commandElement.GetSingleElement(IdElementName).InnerText;
                        XmlElement shortcutsElement = commandElement.GetSingleElement(ShortcutsElementName);

                        IList<string> shortCuts = new List<string>();
                        if (shortcutsElement != null)
                            foreach (XmlElement shortcutElement in shortcutsElement.GetElementList(ShortcutElementName))
                                shortCuts.Add(shortcutElement.InnerText);

                        // Dictionary.Add throws on an Id already present, so a file repeating an
                        // Id stops loading at that command.
                        CustomizeShortcutItems.Add(id, shortCuts);
                    }
                }
            }

            UpdateInputBindings();
        }

        /// <summary>
        /// Writes the given document only when no valid settings file exists, so an existing user
        /// file is never overwritten with defaults.
        /// </summary>
        public void InitSettingsCustomizeShortcut(XmlDocument customizeShortcut)
        {
            XmlElement settingsCustomizeShortcutElement = InitSettingsCustomizeShortcutXml(out XmlDocument _);
            if (settingsCustomizeShortcutElement == null && customizeShortcut != null)
                UserSettings.CreateXml(customizeShortcut, DirectoryPath, SettingsCustomizeShortcutFileName);
        }

        /// <summary>
        /// Does nothing when no collection was supplied. Otherwise the whole collection is cleared,
        /// including bindings not created here, and rebuilt from the dictionary.
        /// </summary>
        public void UpdateInputBindings()
        {
            if (InputBindings != null)
            {
                InputBindings.Clear();

                if (CustomizeShortcutItems.Count > 0)
                {
                    foreach (KeyValuePair<string, IList<string>> item in CustomizeShortcutItems)
                    {
                        // Every CommandItemVM with a matching Id and a non-null Command gets the
                        // bindings, so two entries sharing an Id are both bound.
                        foreach (ItemViewModelBase itemVM in AvailableCommands)
                        {
                            if (itemVM is CommandItemVM commandItemVM && commandItemVM.Id == item.Key && commandItemVM.Command != null)
                            {
                                foreach (string shortcutStr in item.Value)
                                {
                                    try
                                    {
                                        // For example, "Ctrl+S" converts here. A lone "A" is
                                        // refused by KeyGesture and goes to the catch.
                                        System.Windows.Input.KeyGesture keyGesture = (System.Windows.Input.KeyGesture)AnyKeyGesture.KeyGestureConverter.ConvertFromString(shortcutStr);
                                        InputBindings.Add(new System.Windows.Input.InputBinding(commandItemVM.Command, keyGesture));
                                    }
                                    catch (Exception)
                                    {
                                        // Strings KeyGesture rejects become AnyKeyGesture; one
                                        // that also fails gives a null gesture and is skipped.
                                        AnyKeyGesture anyKeyGesture = AnyKeyGesture.GetAnyKeyGestureFromString(shortcutStr);
                                        if (anyKeyGesture != null)
                                            InputBindings.Add(new System.Windows.Input.InputBinding(commandItemVM.Command, anyKeyGesture));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only IOException from the delete is ignored. If the file survives,
        /// InitSettingsCustomizeShortcut sees a valid file and skips the defaults, and the load
        /// reads the old settings.
        /// </summary>
        public void CustomizeShortcutReset()
        {
            try
            {
                if (File.Exists(SettingsCustomizeShortcutFileName))
                    File.Delete(SettingsCustomizeShortcutFileName);
            }
            catch (IOException) { }

            InitSettingsCustomizeShortcut(DefaultShortcutSettings);
            CustomizeShortcutLoad();
        }
    }
}
