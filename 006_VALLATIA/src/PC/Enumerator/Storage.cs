/*
 * Looks up USB storage details in the Windows registry and drive list, and reads identifiers from
 * a ULTEGRA.ID file in a unit's folder. A container ID is matched to storage IDs under USBSTOR. A
 * storage ID is matched to a drive letter through MountedDevices, and a drive letter to a volume
 * label through DriveInfo. The file readers share one routine that applies a regex and returns its
 * first group; the two regexes are the only shared state. Failures mostly come back as null rather
 * than exceptions.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using VALLATIA.Portable.ADT.Maybe;
using VALLATIA.Portable.Log;
using VALLATIA.Portable.Extensions;

using RegistryKey = Microsoft.Win32.Registry;

namespace VALLATIA.PC.Enumerator
{
    /// <summary>
    /// USBメモリを操作できるクラス
    /// </summary>
    public static class Storage
    {
        /// <summary>
        /// USBメモリが割り当てられているドライブ名を返す
        /// </summary>
        /// <param name="storageId"></param>
        /// <returns></returns>
        public static Maybe<String> FindDiskName(String storageId)
        {
            // Value names look like "\DosDevices\E:"; their binary data is decoded as UTF-16 and
            // searched for storageId.
            if (storageId == null)
                return (String)null;

            Microsoft.Win32.RegistryKey mounted = RegistryKey.LocalMachine
                .OpenSubKey(@"SYSTEM\MountedDevices");
            if (mounted == null)
                return (String)null;

            // Tracing "\DosDevices\E:": split on '\' gives "E:" last, and dropping its final
            // character yields "E". The first matching value name wins, and if none match the
            // result is null.
            return mounted
                .GetValueNames() // SYSTEM\MountedDevices　にある値を配列で取得
                .Where(mountedName => !mountedName.Contains('{')) // {から始まるものはドライブを意味しているので、配列を検索して排除
                .Select(mountedName => new
                {
                    mountedName,
                    value = mounted.GetValue(mountedName) as byte[]
                }) // 表記をマッピング（本当に値を取りたいならここ）
                .Where(a => a.value != null) // 値が存在するものに絞る
                .Select(a => new
                {
                    a,
                    mountedValue = Encoding.Unicode.GetString(a.value)
                }) // 値のbyte[]を文字列に変換
                .Where(a => a.mountedValue.Contains(storageId)) // 入力されたIDを含むモノに絞る
                .Select(a => a.a.mountedName.Split('\\')) // \\で分割して配列に詰める
                .Select(split => split[split.Length - 1]) // 末尾のドライブ名を取得
                .Select(piece => piece.Substring(0, piece.Length - 1)) // 後ろの余計な1文字を削る
                .FirstOrDefault();
        }

        /// <summary>
        /// USBメモリのディスクIDからコンテナIDを検索しストレージIDを返す
        /// </summary>
        /// <param name="containerId"></param>
        /// <returns></returns>
        public static IEnumerable<String> FindStorageId(String containerId)
        {
            // A null input gives a null sequence, not an empty one.
            if (containerId == null)
                return null;

            // This walks two registry levels, device then instance. It yields the instance key
            // names whose ContainerID string equals containerId exactly, so several instances can
            // share one container.
            return RegistryKey.LocalMachine
                .OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\USBSTOR") // USBメモリのルートストレージを検索
                .ToMaybe()
                .SelectMany(
                    stor => stor.GetSubKeyNames(),
                    (stor, name) => new { stor, name }) // ちょっくら見やすくして名前を取り出す
                .Select(a => new { a, substor = a.stor.OpenSubKey(a.name) }) // サブキーのストレージを取得
                .Where(a => a.substor != null)
                .SelectMany(
                    a => a.substor.GetSubKeyNames(),
                    (a, subname) => new { a, subname }) // ちょっくら見やすくして階層から名前を取り出す
                .Select(a => new { a, subsubstor = a.a.substor.OpenSubKey(a.subname) }) // よし、サブサブキーのストレージが欲しい
                .Where(a => a.subsubstor != null && (a.subsubstor.GetValue("ContainerID") as string) == containerId) // コンテナIDが指定した値なら対象
                .Select(a => a.a.subname); // ストレージ名を返す
        }

        /// <summary>
        /// ユニット名から、そのユニットが持っているハードウェアIDを返す
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static string GetHardwareSerialNumber(FileSystemInfo unit)
            => ReadUltegraId(unit, HwIdRegex);

        /// <summary>
        /// The star also matches an empty run, so this regex matches any text. A file starting with
        /// a non-hex character yields "" rather than null.
        /// </summary>
        private static readonly Regex HwIdRegex = new Regex("^([0-9A-Fa-f]*)");

        /// <summary>
        /// ユニット名から、そのユニットが持っているシリアルナンバーを返す
        /// </summary>
        /// <param name="unitName"></param>
        /// <returns></returns>
        public static string GetSerialNumber(DirectoryInfo unitName)
        {
            if(unitName == null)
                throw new ArgumentNullException(nameof(unitName));

            // Serials of 7 to 10 digits are padded to 11 with zeros after the fifth digit; others
            // pass through unchanged.
            var serial = ReadSerialFromUltegraId(unitName);
            if(serial == null || serial.Length >= 11 || serial.Length < 7) return serial;
            // For "1234567", 11-7=4 zeros give "12345" + "0000" + "67" = "12345000067".
            return serial.Substring(0, 5) + new string('0', 11 - serial.Length) + serial.Substring(5);
        }

        private static string ReadSerialFromUltegraId(FileSystemInfo unit)
            => ReadUltegraId(unit, SerialNumberRegex);

        /// <summary>
        /// Returns group 1 of the first match in the file text. A missing folder, missing or blank
        /// file, failed match or any exception is logged and becomes null.
        /// </summary>
        private static string ReadUltegraId(FileSystemInfo unit, Regex regex)
        {
            if (unit == null)
                throw new ArgumentNullException(nameof(unit));

            try
            {
                // Only directories count, so a FileSystemInfo naming a file returns null here.
                if (!Directory.Exists(unit.FullName))
                {
                    Logger.D($"{unit} does not exist");
                    return null;
                }

                // A drive root ("E:\") or a folder both give the file inside it.
                String targetPath = Path.Combine(unit.FullName, UltegraIdName);

                if (!File.Exists(targetPath))
                {
                    Logger.D($"{unit}{UltegraIdName} does not exist");
                    return null;
                }

                var ultegraId = File.ReadAllText(targetPath);
                if (String.IsNullOrWhiteSpace(ultegraId))
                {
                    Logger.D($"{unit}{UltegraIdName} is empty!");
                    return null;
                }

                Match m = regex.Match(ultegraId);
                if (!m.Success)
                {
                    Logger.D($"{unit}{UltegraIdName} contains {ultegraId.ToChromaticString()}");
                    return null;
                }

                return m.Groups[1].ToString();
            }
            catch (Exception e)
            {
                Logger.D(e);
                return null;
            }
        }
        /// <summary>
        /// ユニットが持っているシリアルナンバーを定義したファイル名
        /// </summary>
        private const string UltegraIdName = "ULTEGRA.ID";
        /// <summary>
        /// This takes the digits after the first "SN: " in the file. The digit run may be empty,
        /// giving "".
        /// </summary>
        private static readonly Regex SerialNumberRegex = new Regex(@"SN: ([0-9]*)");

        /// <summary>
        /// ドライブ名から、そのドライブが持っているラベルを出力する
        /// </summary>
        /// <param name="unitName"></param>
        /// <returns></returns>
        public static Maybe<String> GetDiskLabel(String unitName)
        {
            if(unitName == null)
                return (String)null;

            // Drives are checked in DriveInfo order, and the first non-null label is returned.
            return DriveInfo.GetDrives()
                .Select(drive => TryGetDiskLabel(drive, unitName))
                .Where(diskLabel => diskLabel != null)
                .FirstOrDefault();
        }

        private static String TryGetDiskLabel(DriveInfo drive, String unitName)
        {
            try
            {
                // This is an ordinal prefix test, so "E" matches "E:\". A shorter unitName can
                // match several drives, and the first wins.
                if(drive.Name.StartsWith(unitName, StringComparison.Ordinal))
                {
                        // VolumeLabel can throw, for example on a drive that is not ready. The
                        // catch below turns that into null so enumeration continues. An unlabelled
                        // drive returns "", which counts as found.
                        return drive.VolumeLabel;
                }
            } catch(Exception)
            { }

            return null;
        }
    }
}
