/*
 * Lets a tree control ask for the children of any node object.
 */
using System.Collections;
using System.Collections.Generic;

namespace WPFUserControlLibrary.Tree
{
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
        bool HasChildren(object parent);
    }
}
