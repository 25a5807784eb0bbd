/*
 * Adds a live connection and an optional disk letter to tool information, and turns tool details
 * into the server-side BranolioTool model. ToBranolioTool fills in model and serial, then looks up
 * a Bluetooth serial through IServerUtils and splits it at a pipe into the accessory's model and
 * serial. WithoutDisk copies the tool while keeping its connection and dropping the disk.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using VALLATIA.Portable.Application;
using VALLATIA.Portable.Application.ServerUtils;
using VALLATIA.Portable.Model.Tool;
using VALLATIA.Portable.Serial.Connections;

namespace VALLATIA.Portable.Model
{
    public sealed class ToolInfoWithConnection : ToolInfo
    {
        /// <summary>
        /// JsonIgnore keeps the connection object out of Newtonsoft.Json serialization of the tool
        /// info.
        /// </summary>
        [JsonIgnore]
        public IConnection Connection { get; }

        [JsonIgnore]
        public string RootPath
        {
            get
            {
                // Builds a drive root from the disk name, so "E" gives "E:\"; with no disk name
                // the path is null.
                if (DiskName != null)
                {
                    return DiskName + ":\\";
                }

                return null;
            }
        }

        public string DiskName { get; }

        public ToolInfoWithConnection(DeviceType deviceType, string version, ConnectionType connectionType,
            IConnection connection, string serial, string hwid, BluetoothAddress address, string diskName) : base(
            deviceType, version, connectionType, serial, hwid, address)
        {
            DiskName = diskName;
            Connection = connection;
        }
        public override string ToString()
        {
            return string.Format("{0}, Connection: {1}", base.ToString(), Connection) + ", DiskName: " + DiskName;
        }

        /// <summary>
        /// Passes this tool's type, serial and Bluetooth address to the static overload.
        /// </summary>
        public BranolioTool ToBranolioTool(IServerUtils utils)
        {
            return ToBranolioTool(utils, Type, Serial, BluetoothAddress);
        }
        
        public static BranolioTool ToBranolioTool(IServerUtils utils, DeviceType deviceType, string serial, BluetoothAddress address)
        {
            var tool = new BranolioTool
            {
                Model = deviceType.ToServerString(),
                Serial = serial,
            };

            // Accessories are set only when the address has a value; otherwise the tool carries
            // just model and serial.
            if (address.Value != null)
            {
                var bluetoothSerial = utils.GetBluetoothSerialByAddress(address);
                // A null lookup result gives -1, so it is treated like a string with no pipe.
                var separatingIndex = bluetoothSerial?.IndexOf("|") ?? -1;
                if (separatingIndex == -1)
                {
                    // With no pipe, the whole lookup result, even if null, becomes the serial of a
                    // MiniBle accessory.
                    tool.Accessories = new List<Accessory>
                    {
                        new Accessory
                        {
                            Model = Properties.Invariant.MiniBle,
                            Serial = bluetoothSerial
                        }
                    };
                }
                else
                {
                    // For "ABC|123" the model is "ABC" and the serial "123"; for "|123" the empty
                    // model falls back to MiniBle.
                    var bluetoothModel = bluetoothSerial.Substring(0, Math.Max(0, separatingIndex));
                    var bluetoothSerialNr = bluetoothSerial.Substring(separatingIndex + 1);
                    tool.Accessories = new List<Accessory>
                    {
                        new Accessory
                        {
                            Model = string.IsNullOrWhiteSpace(bluetoothModel)
                                    ? Properties.Invariant.MiniBle
                                    : bluetoothModel,
                            Serial = bluetoothSerialNr
                        }
                    };
                }
            }

            return tool;
        }

        public ToolInfoWithConnection WithoutDisk()
        {
            // Copies every field except the disk name, which is null, so the copy's RootPath is
            // null.
            return new ToolInfoWithConnection(Type, Version, ConnectionType, Connection, Serial, Hwid, BluetoothAddress, null);
        }
    }
}
