/*
 * Extends X3FTagIdTable with a private table that pairs integer tag ids with upper-case tag names.
 * The field initializer fills the rows when an instance is created, and the constructor adds
 * nothing.
 */
namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    internal class X3ITagIdTable : X3FTagIdTable
    {
        /// <summary>
        /// Each row is {id, name} stored as object, so reading a row needs casts to int and string;
        /// for example, row 0 pairs 1048585 with "AEMODE". Rows are mostly alphabetical by name
        /// with FLASHEXPCOMP last, and they are not in id order.
        /// </summary>
        private object[,] idNameArray = new object[,]
        {
            { 1048585, "AEMODE" },
            { 1048581, "AFMODE" },
            { 1082013, "APERTURE" },
            { 1048649, "AP_DESC" },
            { 1048601, "BRACKET" },
            { 1048652, "BURST" },
            { 1048847, "CAMMANUF" },
            { 1048848, "CAMMODEL" },
            { 1048658, "CAMNAME" },
            { 1048578, "CAMSERIAL" },
            { 1048665, "CM_DESC" },
            { 1048587, "COLORSPACE" },
            { 1048666, "CONT_DESC" },
            { 1048632, "DARKTEMP" },
            { 1048579, "DRIVE" },
            { 1085956, "EXPCOMP" },
            { 1048653, "EXPNET" },
            { 1048651, "EXPTIME" },
            { 1048599, "FIRMVERS" },
            { 1085961, "FLASH" },
            { 1048646, "FLASHPOWER" },
            { 1085962, "FLENGTH" },
            { 1090565, "FLEQ35MM" },
            { 1048582, "FOCUS" },
            { 1048633, "FPGAVERS" },
            { 1048659, "IMAGEBOARDID" },
            { 1048661, "IMAGERTEMP" },
            { 1083431, "ISO" },
            { 1048648, "LENSARANGE" },
            { 1048586, "LENSFRANGE" },
            { 1048615, "LENSMODEL" },
            { 1048584, "PMODE" },
            { 1048580, "RESOLUTION" },
            { 1048850, "ROTATION" },
            { 1048668, "SATU_DESC" },
            { 1048660, "SENSORID" },
            { 1048667, "SHARP_DESC" },
            { 1082010, "SHUTTER" },
            { 1048650, "SH_DESC" },
            { 1048617, "TELECONV" },
            { 1085443, "TIME" },
            { 1048664, "WB_DESC" },
            { 1048662, "FLASHEXPCOMP" }
        };

        public X3ITagIdTable()
        {
        }
    }
}
