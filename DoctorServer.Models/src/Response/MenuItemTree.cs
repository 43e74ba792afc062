/*
 * Builds a menu as a tree of MenuItemTree nodes, each holding its children in a list of the same
 * type, so depth has no fixed limit and children is null until assigned. a_attr wraps one onclick
 * string, and State pairs opened and selected flags; MenuItemTree refers to neither type.
 */
using System.Collections.Generic;

namespace DoctorServer.Models.Response
{
    public class MenuItemTree
    {
        public MenuItemTree()
        {
        }
        public string text { get; set; }
        public string id { get; set; }
        public bool expanded { get; set; }
        public bool isLeaf { get; set; }
        public bool selectable { get; set; }
        public List<MenuItemTree> children { get; set; }
        public string icon { get; set; }
        public int role { get; set; }
        public bool isCovidGroup { get; set; }
        public bool isAutoAddTreatmentPatient { get; set; }
        public bool isLoadByPermission { get; set; } = false;
        public int status { get; set; }
    }

    public class a_attr
    {
        public a_attr()
        {
        }
        public string onclick { get; set; }
    }

    public class State
    {
        public State() { }
        /// <summary>
        /// Copies _open into opened and _selected into selected; the parameterless overload leaves
        /// both false.
        /// </summary>
        public State(bool _open, bool _selected)
        {
            opened = _open;
            selected = _selected;
        }
        public bool opened { get; set; }
        public bool selected { get; set; }
    }
}
