/*
 * Holds an icon, a type name and a raw attribute mask for one file-system entry; each setter goes
 * through SetField so bindings hear about the change.
 */
using System;
using System.Windows.Media;
using Talnonex.WPF.ComponentModel;

namespace WPFUserControlLibrary.FileExplorer.ViewModel
{
    public class BaseFileInfoVM : NotifyPropertyChanged
    {
        #region ImageSource

        private ImageSource imageSource;

        public ImageSource ImageSource
        {
            get => this.imageSource;
            set => this.SetField(ref this.imageSource, value);
        }

        #endregion

        #region TypeName

        private string typeName;

        public string TypeName
        {
            get => this.typeName;
            set => this.SetField(ref this.typeName, value);
        }

        #endregion

        #region Attributes

        private uint attributes;

        public uint Attributes
        {
            get => this.attributes;
            set => this.SetField(ref this.attributes, value);
        }

        #endregion

        #region IsHidden

        /// <summary>
        /// True only when both bit masks are set in Attributes; it is computed on each read and
        /// raises no notification when Attributes changes.
        /// </summary>
        public bool IsHidden =>
            Convert.ToBoolean(this.Attributes & 0x80000) && Convert.ToBoolean(this.Attributes & 0x40000000);

        #endregion
    }
}
