/*
 * Wires the OBD USB listener service to the app. The constructor starts the listener only when the
 * activity was not launched by another app. The handlers keep the library's OBD device list and
 * the notification in step. A USB connection is resolved to a server serial and handed back to the
 * connection. A socket connection adds the device and enables OBD in the UI, and a disconnect
 * removes it. Service start or stop clears the list, and OnDestroy stops the listener if it was
 * created.
 */
using Android.Content;
using IT.Branolio.Cloningtool.Lib;
using VALLATIA.Portable;
using VALLATIA.Portable.ADT.Fallible;
using VALLATIA.Portable.Application;

namespace VALLATIA.Droid.Serial
{
    public class ToolManager
    {
        USBListener usbListener;

        private Context context;
        private Context baseContext;

        private MainActivity activity;

        public ToolManager(MainActivity activity)
        {
            this.activity = activity;
            this.context = activity.BaseContext;
            this.baseContext = activity.BaseContext;

            if (!activity.IsLaunchedByOther())
            {
                SetupUSBListenerService();
            }
        }

        public async void OBDUSBConnected(object sender, USBConnectedEventArgs args)
        {
            
            App<MainActivity> app = App.Current;

            // The device id is formatted as eight uppercase hex digits, so 0x1A2B becomes
            // "00001A2B", before the server lookup. Only a Success result goes on; any other
            // result makes the cast null, and the handler returns without a notification.
            var serial = await app.GetSerialFromExtSerial(args.P0.ToString("X8"))
                .Select(ser => ser) as Success<string>;

            if (serial != null)
            {
                 usbListener.UpdateNotification("Connessione in corso...", $"OBD Simple Tutor {(string)serial}: connessione in corso", 0, 0, true);

                 args.P1.OnReceiveSerialFromServer(context, (string)serial, ServerSettings.EllazaUSBPassthrough);
            }
        }

        public void OBDSocketConnected(object sender, SocketConnectedEventArgs args)
        {
            usbListener.UpdateNotification("OBD Simple Tutor Online", "OBD Simple Tutor " + args.P0.SerialNumberFromServer + ": Online", 0, 0, false);
            DroidLibrary.Serial.AndroidSerialController.AddOBDDevice(args.P0.SerialID.ToString("X8"), args.P0.SerialNumberFromServer);
            // Only this path sets the UI OBD flag; the disconnect and service handlers change the
            // device list but not this flag.
            App.Current.UI.IsOBDEnabled().Value = true;
        }

        public void OBDSocketDisconnected(object sender, SocketDisconnectedEventArgs args)
        {
            DroidLibrary.Serial.AndroidSerialController.RemoveOBDDevice(args.P0.SerialID.ToString("X8"), args.P0.SerialNumberFromServer);
        }
        public void ServiceStarted(object sender, ServiceStartedEventArgs args)
        {
            DroidLibrary.Serial.AndroidSerialController.ClearOBDDevices();
        }

        public void ServiceStopped(object sender, ServiceStoppedEventArgs args)
        {
            DroidLibrary.Serial.AndroidSerialController.ClearOBDDevices();
        }

        public void SetupUSBListenerService()
        {
            usbListener = new USBListener(Resource.Raw.apn, Resource.Drawable.diagnosys_normal, -2, false);

            usbListener.UsbConnected += OBDUSBConnected;

            usbListener.SocketConnected += OBDSocketConnected;
            usbListener.SocketDisconnected += OBDSocketDisconnected;

            usbListener.ServiceStarted += ServiceStarted;
            usbListener.ServiceStopped += ServiceStopped;

            usbListener.Start(baseContext, App.Current.Name, "");
        }

        public void OnDestroy()
        {
            if (usbListener != null)
                usbListener.Stop(baseContext);
        }
    }
}
