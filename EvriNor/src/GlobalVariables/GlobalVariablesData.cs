/*
 * Holds the editor's global variables and the folders they are filed in, and reads and writes both
 * as one XML document. Variables point to folders by FolderGuid and folders point to their parents
 * by ParentGuid, so every lookup here is a linear search of the two lists. Helpers find variables
 * by tag ignoring case, produce unused tags, test folder ancestry, and rebuild each folder's
 * backslash path from the root folders down. Sort orders the variables by folder and then by tag.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.IO;

namespace EvriNor.GlobalVariables
{
    public class GlobalVariablesData : ICloneable
    {
        [Browsable(false)]
        public List<Folder> Folders
        {
            get;
            set;
        }

        [Browsable( false )]
        public List<GlobalVariable> GlobalVariables
        {
            get;
            set;
        }

        public GlobalVariablesData()
        {
            Folders = new List<Folder>();
            GlobalVariables = new List<GlobalVariable>();
        }

        #region ICloneable Members

        public virtual object Clone()
        {
            GlobalVariablesData data = this.MemberwiseClone() as GlobalVariablesData;
            data.Folders = new List<Folder>();
            data.GlobalVariables = new List<GlobalVariable>();

            Folders.ForEach(s =>
            {
                data.Folders.Add(s.Clone() as Folder);
            });

            GlobalVariables.ForEach(s =>
            {
                data.GlobalVariables.Add(s.Clone() as GlobalVariable);
            });

            return data;
        }
        #endregion

        /// <summary>
        /// Load the global variables.
        /// </summary>
        /// <param name="filename">The filename to load.</param>
        public static GlobalVariablesData Load(string filename)
        {
            // XmlSerializer expects the file's root element to match this type and throws
            // otherwise. The reader is closed when the using block ends.
            XmlSerializer serializer = new XmlSerializer(typeof(GlobalVariablesData));

            using (StreamReader reader = new StreamReader(filename))
            {
                return serializer.Deserialize(reader) as GlobalVariablesData;
            }
        }

        /// <summary>
        /// Saves the global variables.
        /// </summary>
        /// <param name="filename"></param>
        public static void Save(GlobalVariablesData data, string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(GlobalVariablesData));

            // The StreamWriter replaces any existing file at this path.
            using (StreamWriter writer = new StreamWriter(filename))
            {
                serializer.Serialize(writer, data);
            }
        }

        public GlobalVariable GetGlobalVariable(string tag)
        {
            // The match ignores case, so "Gold" finds a variable tagged "GOLD". The first match
            // wins, and null means there is none.
            return GlobalVariables.Find(s => String.Compare(s.Tag, tag, true) == 0);
        }

        /// <summary>
        /// Returns a folder with a given guid.
        /// </summary>
        public Folder GetFolder(Guid folderGuid)
        {
            // Returns null when no folder has the guid.
            return Folders.Find(s => folderGuid == s.Guid);
        }


        /// <summary>
        /// Returns a list of global variables in the given folder.
        /// </summary>
        /// <param name="folderGuid"></param>
        /// <returns></returns>
        public List<GlobalVariable> GetGlobalVariablesAtPath(Guid folderGuid)
        {
            // Only variables filed directly in the folder are returned, not those in subfolders.
            // Passing Guid.Empty returns the variables whose FolderGuid was never set.
            return GlobalVariables.FindAll(s => folderGuid == s.FolderGuid );
        }

        public void Sort()
        {
            // Variables in the same folder are ordered by tag, using a culture-aware,
            // case-sensitive comparison. Variables in different folders are ordered by the text of
            // their guids, not by folder path.
            GlobalVariables.Sort(delegate(GlobalVariable global1, GlobalVariable global2)
            {
                if (global1.FolderGuid == global2.FolderGuid)
                {
                    return String.Compare(global1.Tag, global2.Tag);
                }
                else
                {
                    return String.Compare(global1.FolderGuid.ToString(), global2.FolderGuid.ToString());
                }
            });
        }

        /// <summary>
        /// Make sure the global variable will be unique amongst other glabal variables.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public string GetUniqueTag(string tag)
        {
            // The check ignores case, matching GetGlobalVariable.
            bool found = (GlobalVariables.Find(s => String.Compare(tag, s.Tag, true) == 0) != null);

            if (found == false)
            {
                return tag;
            }

            string newTag = string.Empty;
            bool exit = false;
            int i = 2;
            // Suffixes start at 2 and are padded to two digits below 10. With "Gold" and "Gold_02"
            // taken, this tries "Gold_02" and then returns "Gold_03"; after "_09" comes "_10". The
            // loop ends because the list is finite.
            while (exit == false)
            {
                // Keep adding 1 until we get a unique name.
                if (i < 10)
                {
                    newTag = String.Format("{0}_0{1}", tag, i.ToString());
                }
                else
                {
                    newTag = String.Format("{0}_{1}", tag, i.ToString());
                }

                if (GlobalVariables.Find(s => String.Compare(newTag, s.Tag, true) == 0) == null)
                {
                    exit = true;
                }
                i++;
            }
            
            return newTag;
        }

        /// <summary>
        /// Checks to see if the global variable's name is in use somewhere else.
        /// </summary>
        /// <param name="globalVariable"></param>
        /// <returns></returns>
        public bool IsTagUnique(GlobalVariable globalVariable)
        {
            // The comparison below is by reference, so the variable itself does not count against
            // it if it is in the list. Any other variable whose tag matches, ignoring case, gives
            // false.
            List<GlobalVariable> globals = GlobalVariables.FindAll(s => String.Compare( globalVariable.Tag, s.Tag, true) == 0 );

            foreach (GlobalVariable global in globals)
            {
                if (global != globalVariable)
                {
                    return false;                    
                }
            }

            return true;

        }

        /// <summary>
        /// See if the folder is the parent of the given folder.
        /// </summary>
        /// <param name="folder">The potential parent.</param>
        /// <returns></returns>
        public bool IsFolderParentOf(Folder folder, Folder targetFolder)
        {
            // Walks up from targetFolder through ParentGuid, so this answers whether folder is any
            // ancestor, not only the direct parent. The walk ends false when a ParentGuid names no
            // folder in the list.
            while (true)
            {
                if (targetFolder == null)
                {
                    return false;
                }
                else if (targetFolder.ParentGuid == folder.Guid)
                {
                    return true;
                }

                // Check the next parent up the chain.
                targetFolder = GetFolder(targetFolder.ParentGuid);
            }
        }


        /// <summary>
        /// Root folders are those whose ParentGuid is Guid.Empty. Their path is cut to the text
        /// after the last backslash, so "Old\Quests" becomes "Quests".
        /// </summary>
        public void UpdateFolderPaths()
        {
            // Update all root folders first.
            List<Folder> rootFolders = Folders.FindAll(s => s.ParentGuid == Guid.Empty);
            foreach (Folder folder in rootFolders)
            {
                if (folder.Path.Contains("\\"))
                {
                    folder.Path = folder.Path.Substring(folder.Path.LastIndexOf("\\") + 1);
                }

                // Starting from the root go down the chain updating the folder paths.
                UpdateFolderPaths(folder);
            }            
        }

        /// <summary>
        /// Each child keeps only the text after its own last backslash and gets its parent's
        /// already updated path as a prefix; then its own children are done, so a parent is rebuilt
        /// before its children. For parent "Quests" and child path "Old\Main", the child becomes
        /// "Quests\Main". Folders not reachable from a root keep their old paths.
        /// </summary>
        void UpdateFolderPaths(Folder parentFolder)
        {
            // Check all folders to see if they are in this folder.
            List<Folder> subFolders = Folders.FindAll(s => s.ParentGuid == parentFolder.Guid);

            foreach (Folder subFolder in subFolders)
            {
                if (subFolder.Path.Contains("\\"))
                {
                    int index = subFolder.Path.LastIndexOf("\\");
                    if (subFolder.Path.Length > index)
                    {
                        index++;                        
                    }
                    subFolder.Path = parentFolder.Path + "\\" + subFolder.Path.Substring(index);
                }
                else
                {
                    subFolder.Path = parentFolder.Path + "\\" + subFolder.Path;
                }
                UpdateFolderPaths(subFolder);
            }
        }


        #region Public classes

        /// <summary>
        /// One folder in the tree. Path is the display path that UpdateFolderPaths rebuilds, and
        /// ToString shows it.
        /// </summary>
        public class Folder : ICloneable
        {
            public Folder()
            {
                Guid = Guid.Empty;
                ParentGuid = Guid.Empty;
                Path = String.Empty;
            }

            public Guid Guid
            {
                get;
                set;
            }

            /// <summary>
            /// The path the variable is stored at.
            /// </summary>
            public string Path
            {
                get;
                set;
            }

            /// <summary>
            /// The parent folder.
            /// </summary>
            public Guid ParentGuid
            {
                get;
                set;
            }

            #region ICloneable Members

            public virtual object Clone()
            {
                // Guids and strings only, so the shallow copy shares nothing mutable.
                return this.MemberwiseClone();
            }

            #endregion

            public override string ToString()
            {
                return Path;
            }
        }

        /// <summary>
        /// A named integer variable whose FolderGuid starts as Guid.Empty and whose InitialValue
        /// starts at 0.
        /// </summary>
        public class GlobalVariable : ICloneable
        {
            public GlobalVariable()
            {
                Tag           = String.Empty;                
                FolderGuid      = Guid.Empty;
                InitialValue    = 0;
                Comments        = String.Empty;
            }
            

            /// <summary>
            /// The tag associated with the variable.
            /// </summary>
            public string Tag
            {
                get;
                set;
            }

            public Guid FolderGuid
            {
                get;
                set;
            }

            /// <summary>
            /// Sets the initial value of the variable.
            /// </summary>
            public int InitialValue
            {
                get;
                set;
            }

            /// <summary>
            /// Comments the designer includes about their global variable.
            /// </summary>
            public string Comments
            {
                get;
                set;
            }

            #region ICloneable Members

            public virtual object Clone()
            {
                return this.MemberwiseClone();
            }

            #endregion     
            public override string ToString()
            {
                return Tag;
            }
        }
        #endregion


       
    }
}
