/*
 * Edit-type codes as static int fields, whose numbers differ from the EditType enum's: READONLY is
 * 1 here, Readonly 0 there.
 */
namespace DoctorServer.Models.Utility
{
    public static class Constant
    {
        public static class EditType
        {
            public static int READONLY = 1;
            public static int EDITABLE = 10;
            public static int CACULATED = 11;
        }
    }
}
