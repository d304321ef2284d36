using System;
using System.Collections.Generic;
using System.Management;
using System.Linq;
using System.Text.RegularExpressions;

namespace FTDIPortUtils
{
    public class ListPorts
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;

        public string GetPortNumber()
        {
            string[] portlist;
            string portnumber;

            // One slot means only the first matching adapter is stored. A second match would index
            // past the end, and the outer catch would end the search with the first entry kept.
            portlist = new string[1] { "" };
            portnumber = "";

            GetPNPObjectList("USB Serial Port", "FTDIBUS", portlist);

            foreach (string y in portlist)
            {
                // Only the last entry's first run of digits is kept, so "COM12" gives "12"; an
                // entry left as the initial empty string gives an empty result.
                portnumber = Regex.Match(y, @"\d+").Value;
            }
            return portnumber;
        }
/// <summary>
/// Lists PnP Entities with a specific description and a specific device name, in this case
/// the FTDI Serial Port and FTDIBUS entities. Then goes through the Caption, 
/// and stores the port name between the brackets in the port list.
/// </summary>
/// <param name="deviceDescription">Device Description</param>
/// <param name="deviceName">Device Name</param>
/// <param name="portlist">Port List</param>
/// <returns>Number of matching ports that were found</returns>
        private int GetPNPObjectList(string deviceDescription, string deviceName, string[] portlist)
        {
            int portcount = 0;
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity"))
            {
                try
                {
                    using (ManagementObjectCollection collection = searcher.Get())
                    foreach (ManagementBaseObject obj in collection)
                    using (obj)
                    {
                        try
                        {
                            // A null property makes ToString throw; the inner catch then skips
                            // just that entity.
                            if (obj["Description"].ToString() == deviceDescription && obj["DeviceID"].ToString().Contains(deviceName))
                            {
                                portlist[portcount] = GetPortName(obj["Caption"].ToString());
                                portcount++;
                            }
                        }
                        catch (Exception ex)
                        {/* Ignore any exceptions caused by trying to retrive non-existant Description, DeviceID or Caption properties*/ }
                    }
                }
                catch (Exception ex2)
                {/* Ignore any exceptions caused by trying to retrive a search result */}
            }
            return portcount;
        }

        private string GetPortName(string caption)
        {
            // The text between the first brackets is returned, so "USB Serial Port (COM3)" gives
            // "COM3". With no ')', Substring throws and the caller's catch skips the entity.
            int BeginPos = caption.IndexOf('(') + 1;
            int EndPos = caption.IndexOf(')');
            return caption.Substring(BeginPos, EndPos - BeginPos);
        }
    }
}
