/*
 * Ties this installation to the machine it runs on and enforces a trial period. Hardware
 * identifiers are read through WMI, and the first disk drive's Signature is the value that every
 * binding check compares against. SaveInfo writes an encrypted record of registration id, disk id
 * and date. LoginOutNet later reads that record back and checks it against the current disk.
 * BoundRegId and CheckRegId do the same kind of disk comparison against a value kept in a separate
 * binary file. All of these depend on the RegInfo.xml file existing and log their failures through
 * LogHelp.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Xml;

namespace LawSearchSystem.Core
{
    public class RightHelp
    {
        /// <summary>
        /// Source of the registration id read by GetRegId; SaveInfo, BoundRegId and CheckRegId all
        /// return false when it is absent.
        /// </summary>
        private static string xmlPath = Application.StartupPath + "\\xml\\RegInfo.xml";
        /// <summary>
        /// Encrypted record written by SaveInfo and read by LoginOutNet.
        /// </summary>
        private static string regInfoPath = Application.StartupPath + "\\xml\\RegInfo.data";

        /// <summary>
        /// Returns false without writing anything when RegInfo.xml is missing; otherwise replaces
        /// any previous record.
        /// </summary>
        public static bool SaveInfo()
        {
            if (!File.Exists(xmlPath))
            {
                return false;
            }
            if (File.Exists(regInfoPath))
            {
                File.Delete(regInfoPath);
            }
            string diskID = GetHardDiskID();
            // Fields are joined with "$|" in this order because LoginOutNet splits on that
            // separator and reads the disk id at index 1 and the date at index 2.
            string Who = GetRegId() + "$|" + diskID + "$|" + DateTime.Now.ToShortDateString();
            Encrypt encrypt = new Encrypt();
            Who = encrypt.EncryptStr(Who);
            FileStream fileStream = null;
            BinaryWriter fw = null;
            try
            {
                fileStream = new FileStream(regInfoPath, FileMode.Create, FileAccess.Write);
                // BinaryWriter.Write(string) writes a length prefix before the text, so the file
                // can only be read back with BinaryReader.ReadString and the same encoding, as
                // LoginOutNet does.
                fw = new BinaryWriter(fileStream, Encoding.GetEncoding("gb2312"));
                fw.Write(Who);
                return true;
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("SaveInfo():" + e.Message);
                return false;
            }
            finally
            {
                if (fw != null)
                {
                    fw.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns true only when the stored disk id equals the current one. A registration id
        /// containing a comma marks a trial record, which must also be no more than 14 days old.
        /// </summary>
        public static bool LoginOutNet()
        {
            if (!File.Exists(regInfoPath))
            {
                return false;
            }
            FileStream fileStream = null;
            BinaryReader fw = null;
            try
            {
                fileStream = new FileStream(regInfoPath, FileMode.Open, FileAccess.Read);
                fw = new BinaryReader(fileStream, Encoding.GetEncoding("gb2312"));
                string str = fw.ReadString();
                str = new Encrypt().DecryptStr(str);
                // RemoveEmptyEntries drops blank fields before indexing, so each field is expected
                // to be non-empty.
                String[] info = str.Split(new string[] { "$|" }, StringSplitOptions.RemoveEmptyEntries);
                string diskID = GetHardDiskID();
                if (info[0].IndexOf(',') != -1)
                {
                    DateTime time = Convert.ToDateTime(info[2]);
                    // Whole days between today and the saved date, for example saved three days
                    // ago gives 3, so the message shows 15 - 3 = 12 days left.
                    TimeSpan span = DateTime.Now.Date - time;
                    if (span.Days > 14)
                    {
                        return false;
                    }
                    else
                    {
                        MessageBox.Show("您的剩余试用时间：" + (15 - span.Days) + "天", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                if (info[1] == diskID)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("LoginOutNet():" + e.Message);
                // The caller receives a new exception that carries only the original message.
                throw new Exception(e.Message);
            }
            finally
            {
                if (fw != null)
                {
                    fw.Close();
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// A comma in the registration id means a trial user, matching the trial test in
        /// LoginOutNet.
        /// </summary>
        public static bool IsFormalUser()
        {
            string regID = ixsavo.radarVerify.BaseMethod.GetRegId();
            if (regID.IndexOf(",") != -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// On first use, when the stored value is empty, the current disk id is encrypted and
        /// written to filePath. After that, later calls only compare against it. An empty disk id
        /// cannot be bound, so the method returns false.
        /// </summary>
        public static bool BoundRegId(string filePath)
        {
            try
            {
                if (!File.Exists(xmlPath))
                {
                    return false;
                }
                // The stored value is read with arguments 0, 0 rather than from filePath.
                string str = BinaryFileCopy.ReadFromBinary(0, 0, "gb2312").ToString();
                string diskID = GetHardDiskID();
                if (str != "")
                {
                    if (diskID != new Encrypt().DecryptStr(str))
                    {
                        return false;
                    }
                    return true;
                }
                if (diskID != "")
                {
                    diskID = new Encrypt().EncryptStr(diskID);
                    BinaryFileCopy.WritToBinary(filePath, 0, diskID, "gb2312");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("BoundRegId():" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the file named by the BinaryHtmlPath setting does not exist, so there
        /// is nothing to compare. Otherwise the decrypted stored value must equal a non-empty
        /// current disk id.
        /// </summary>
        public static bool CheckRegId()
        {
            try
            {
                string filename = Application.StartupPath + ConfigManager.GetValue("BinaryHtmlPath");
                if (!File.Exists(xmlPath))
                {
                    return false;
                }
                if (!File.Exists(filename))
                {
                    return true;
                }
                string str = new Encrypt().DecryptStr(BinaryFileCopy.ReadFromBinary(0, 0, "gb2312").ToString());
                string diskID = GetHardDiskID();
                if (diskID != "" && diskID == str)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("CheckRegId():" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns the first attribute of the root's first child, but only when that child is named
        /// regInfos; any other layout or a load error yields "".
        /// </summary>
        public static string GetRegId()
        {
            try
            {
                //创建一个读取xml的对象 
                XmlDocument xmldoc = new System.Xml.XmlDocument();
                //加载xml文件 
                xmldoc.Load(xmlPath);
                //得到根节点 
                XmlElement rootelem = xmldoc.DocumentElement;
                XmlNode node = rootelem.ChildNodes[0];
                if (node.Name == "regInfos")
                {
                    return node.Attributes[0].Value;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("GetRegId():" + e.Message);
                return "";
            }

        }

        public static string GetCpuID()
        {
            try
            {
                ManagementClass mcCpu = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moCpu = mcCpu.GetInstances();
                String strCpuID = null;
                foreach (ManagementObject mo in moCpu)
                {
                    // Only the first processor instance is used; with no instances the result
                    // stays null, while an exception gives "".
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                return strCpuID;
            }
            catch
            {
                return "";
            }
        }

        public static string GetHardDiskID()
        {
            try
            {
                string mobjectID = "";
                ManagementClass mc;
                ManagementObjectCollection moc;
                mc = new ManagementClass("Win32_DiskDrive");
                moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Signature of the first drive WMI enumerates; "" when there is no drive or
                    // the query fails.
                    mobjectID = mo.Properties["Signature"].Value.ToString();
                    break;
                }

                moc = null;
                mc = null;
                return mobjectID;
            }
            catch (Exception e)
            {
                LogHelp.WriteLog("GetHardDiskID():" + e.Message);
                return "";
            }
        }

        public static String GetBaseBoardSerialnumber()
        {
            try
            {
                String mobjectID = "";
                ManagementClass mc;
                ManagementObjectCollection moc;
                mc = new ManagementClass("WIN32_BaseBoard");
                moc = mc.GetInstances();

                // No break here, so with several boards the last serial number wins.
                foreach (ManagementObject mo in moc)
                {
                    mobjectID = mo["serialnumber"].ToString();
                }

                moc = null;
                mc = null;

                return mobjectID;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }
    }
}
