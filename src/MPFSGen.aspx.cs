/*
 * Writes out, as plain text, C declarations that pin flash data blocks to 1 KB-aligned addresses
 * ending at 0x20000. Two config blocks come first, then MPFS_Start, then cnt_pg numbered chunks,
 * each a further 1024 bytes up.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DP_JSON
{
    public partial class MPFSGen : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            const int cnt_pg = 28;
            Response.Clear();
            Response.ContentType = "text/plain";
            Response.AddHeader("pragma", "no-cache");
            // Reserves cnt_pg+3 blocks below 0x20000. With cnt_pg 28 this is 0x20000 - 31*1024 =
            // 0x18400, so the last chunk, MPFS_00001c, lands at 0x1FC00.
            int pos_start = 0x20000 - (cnt_pg + 3) * 1024;
            int pos = pos_start;
            Response.Write("ROM ConfigBlock ROMConfig1 @0x" + String.Format("{0:X5}", pos) + "={         1,ROMCConfig_Init};\n");
            Response.Write("ROM uint8_t dummy1k1[1024-(3*64)] @(0x" + String.Format("{0:X5}", pos) + "+(3*64));//Zarovnai na velikost 1kbyte kvuli velikosti bloku pro mazani flash\n\n");
            pos += 1024;
            Response.Write("ROM ConfigBlock ROMConfig2 @0x" + String.Format("{0:X5}", pos) + "={0xFFFFFFFF,ROMCConfig_Init};\n");
            Response.Write("ROM uint8_t dummy1k2[1024-(3*64)] @(0x" + String.Format("{0:X5}", pos) + "+(3*64));//Zarovnai na velikost 1kbyte kvuli velikosti bloku pro mazani flash\n\n");
            pos += 1024;
            Response.Write("//  --ROM=default,-" + String.Format("{0:X5}", pos_start) + "-1FFF7\n\n\n\n");
            Response.Write("\tROM uint8_t MPFS_Start[]  @0x" + String.Format("{0:X5}", pos) + " = {DATACHUNK000000};\n");
            for (int i = 1; i <= cnt_pg; i++)
            {
                pos += 1024;
                // Names use lowercase six-digit hex and addresses use uppercase five-digit hex.
                var Num = String.Format("{0:x6}", i);
                Response.Write("\tROM uint8_t MPFS_" + Num + "[] @0x" + String.Format("{0:X5}", pos) + " = {DATACHUNK" + Num + "};\n");
            }
            Response.Flush();
            // Ending the response stops page processing, so no page markup follows the list.
            Response.End();
        }
    }
}
