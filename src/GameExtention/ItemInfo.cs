/*
 * An immutable pair of an item name and its up name, both read-only after construction.
 */
using UnityEngine;

namespace GameExtention
{
    public struct ItemInfo
    {
        string name;
        string upname;

        public ItemInfo(string _name, string _upname)
        {
            this.name = _name;
            this.upname = _upname;
        }

        public string Name
        {
            get { return this.name; }
        }

        public string UpName
        {
            get { return this.upname; }
        }

        public override string ToString()
        {
            // For example, Name "key" with UpName "key_up" gives "Name-->key/UpName-->key_up".
            return string.Format("Name-->{0}/UpName-->{1}", this.name, this.upname);
        }
    }
}
