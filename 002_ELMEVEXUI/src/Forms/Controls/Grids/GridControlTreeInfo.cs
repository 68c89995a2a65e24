/*
 * Holds three validated property names that describe how rows form a tree: an ID, a parent ID and
 * a tree property. The constructor checks each name through Guard.ArgumentIsValidPropertyName,
 * then stores them in read-only fields, so an instance cannot change after construction.
 */
using System;
using ELMEVEX.Utils;

namespace ELMEVEX.UI.Forms.Controls.Grids
{
    public class GridControlTreeInfo
    {
        private readonly string _idPropertyName;
        private readonly string _parentIDPropertyName;
        private readonly string _treePropertyName;

        public string IDPropertyName
        {
            get
            {
                return _idPropertyName;
            }
        }

        public string ParentIDPropertyName
        {
            get
            {
                return _parentIDPropertyName;
            }
        }

        public string TreePropertyName
        {
            get
            {
                return _treePropertyName;
            }
        }

        public GridControlTreeInfo(string idPropertyName, string parentIDPropertyName, string treePropertyName)
        {
            Guard.ArgumentIsValidPropertyName(idPropertyName, "idPropertyName");
            Guard.ArgumentIsValidPropertyName(parentIDPropertyName, "parentIDPropertyName");
            Guard.ArgumentIsValidPropertyName(treePropertyName, "treePropertyName");
            
            // Equal ID and parent ID names are rejected with an ArgumentException that blames
            // parentIDPropertyName; the tree property name is not compared with either, so it may
            // equal one of them.
            if (idPropertyName == parentIDPropertyName)
            {
                throw new ArgumentException("idPropertyName == parentIDPropertyName", "parentIDPropertyName");
            }

            _idPropertyName = idPropertyName;
            _parentIDPropertyName = parentIDPropertyName;
            _treePropertyName = treePropertyName;
        }
    }
}
