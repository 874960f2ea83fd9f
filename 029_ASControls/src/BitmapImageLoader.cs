/*
 * Loads images as WPF BitmapImage objects by name from files, managed resource assemblies or
 * native resource-only modules, and caches the results. A single shared instance is exposed
 * through Instance and seeded with directories from the host's settings paths. getBitmapImage is
 * the main entry point: it checks the cache, loads an existing file directly, and otherwise
 * resolves the module name against the search paths. It then tries the module as a managed
 * assembly and falls back to loading it as a native data file, where several resource kinds are
 * tried in turn. getBitmapImageFromDbId maps a numeric key through the bitmap index table to a
 * module and resource name before calling getBitmapImage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.DotNetRoots;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using System.Reflection;
using System.Data;
using We = System.Windows;


namespace ASControls
{
    public class BitmapImageLoader : IDisposable
    {
        /// <summary>
        /// Created once with the type; the private constructor keeps it the only instance.
        /// </summary>
        static readonly BitmapImageLoader instance = new BitmapImageLoader();

        const uint LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040;

        /// <summary>
        /// Directories tried in order when a module name does not exist as given.
        /// </summary>
        List<string> _searchPaths = new List<string>();
        /// <summary>
        /// Cache keyed by image name only. Null results are stored too, so a failed name is not
        /// retried.
        /// </summary>
        Dictionary<string, BitmapImage> _Bitmaps = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Loaded resource assemblies keyed by full module path, so each assembly is loaded only
        /// once.
        /// </summary>
        Dictionary<string, Assembly> _ResourceAssemblyDict = new Dictionary<string, Assembly>();
        /// <summary>
        /// Full paths that loaded as native modules. getResourceAssembly returns null for these
        /// without trying a managed load.
        /// </summary>
        List<string> _UnmanagedResources = new List<string>();

        private BitmapImageLoader()
        {

            // Each settings value may list several directories separated by ';' or ','; empty
            // entries are dropped.
            this._searchPaths.AddRange(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.AdvanceSteelResourcesPath.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));
            this._searchPaths.AddRange(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.AdvanceSteelJointPath.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));
            this._searchPaths.AddRange(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.AdvanceSteelNETAddInsPath.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries));

        }

        ~BitmapImageLoader()
        {
        }

        public static BitmapImageLoader Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Contains no cleanup, so disposing the shared instance leaves its caches in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Appends a directory to the end of the search order. The duplicate check is an exact,
        /// case-sensitive string match.
        /// </summary>
        public void addSerchPath(string path)
        {
            if (!this._searchPaths.Contains(path))
            {
                this._searchPaths.Add(path);
            }
        }

        /// <summary>
        /// Returns dllName as given if that file exists; otherwise returns the first search-path
        /// candidate that exists. With no match, the result is the last candidate tried, or dllName
        /// itself when there are no search paths. A relative result is made absolute against the
        /// current directory. For "Res.dll" with paths "dirA" and "dirB\", the candidates are
        /// "dirA\Res.dll" and then "dirB\Res.dll".
        /// </summary>
        private string findFullPathToDll(string dllName)
        {
            string fullPathToDll = dllName;
            if (!File.Exists(dllName))
            {
                foreach (string searchPath in this._searchPaths)
                {
                    fullPathToDll = searchPath;
                    if (!fullPathToDll.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        fullPathToDll += Path.DirectorySeparatorChar;
                    }
                    fullPathToDll += dllName;
                    if (File.Exists(fullPathToDll))
                    {
                        break;
                    }
                }
            }

            if (!Path.IsPathRooted(fullPathToDll))
            {
                fullPathToDll = Path.GetFullPath(fullPathToDll);
            }
            return fullPathToDll;
        }

        private Assembly getResourceAssembly(string fullPathToDll)
        {
            // A path already known to be native skips the managed load, which would otherwise be
            // attempted on every call.
            if (this._UnmanagedResources.Contains(fullPathToDll))
            {
                return null;
            }

            Assembly asm = null;

            // Load failures are swallowed and not cached, so the caller receives null and falls
            // back to the native path. The managed load is tried again on a later call unless the
            // native load succeeds and records the path in _UnmanagedResources.
            try
            {
                if (!this._ResourceAssemblyDict.TryGetValue(fullPathToDll, out asm))
                {
                    // changed it to load resources as dlls
                    asm = Autodesk.AdvanceSteel.ASAssemblyLocator.LoadFromAssemblyPath(fullPathToDll);
                    this._ResourceAssemblyDict.Add(fullPathToDll, asm);
                }
            }
            catch (Exception)
            {
            }
            return asm;
        }

        /// <summary>
        /// Loads the module only as a data file for reading resources. On success its path is
        /// recorded so later requests skip the managed load; on failure IntPtr.Zero is returned.
        /// </summary>
        private IntPtr getModuleHandle(string fullPathToDll)
        {
            IntPtr hMod = (IntPtr)0;
            hMod = NativeMethods.LoadLibraryEx(fullPathToDll, IntPtr.Zero, LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE);
            if (hMod != IntPtr.Zero)
            {
                this._UnmanagedResources.Add(fullPathToDll);
            }
            return hMod;
        }

        public BitmapImage getBitmapImageFromAssembly(string imageName, Assembly asm)
        {
            BitmapImage image = null;
            try
            {
                string resName = "";

                // Suffix matching lets a caller pass just the file name. A single match is used
                // directly. With several matches, the first whose name ends in '.' plus imageName
                // wins, so "open.png" picks "X.open.png" over "X.fileopen.png". With no usable
                // match the method returns null, either from a null stream or through the catch.
                var results = from s in asm.GetManifestResourceNames() where s.EndsWith(imageName) select s;
                if (results.Count() == 1)
                {
                    resName = results.ElementAt(0);
                }
                else if (results.Count() > 1)
                {
                    resName = results.FirstOrDefault(s => s.EndsWith("." + imageName));
                }

                Stream str = asm.GetManifestResourceStream(resName);
                if (str != null)
                {
                    // Icons are decoded at 96x96 and re-encoded to PNG in memory. The stream is
                    // rewound so BitmapImage reads from the start.
                    if (imageName.EndsWith(".ico"))
                    {
                        Bitmap bmp = new Icon(str, new System.Drawing.Size(96, 96)).ToBitmap();
                        System.IO.MemoryStream ms = new System.IO.MemoryStream();
                        bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        ms.Seek(0, System.IO.SeekOrigin.Begin);

                        image = new System.Windows.Media.Imaging.BitmapImage();
                        image.BeginInit();
                        image.StreamSource = ms;
                        image.EndInit();
                    }
                    else
                    {
                        image = new BitmapImage();
                        image.BeginInit();
                        image.StreamSource = str;
                        image.EndInit();
                    }
                }
            }
            catch (Exception ex)
            {
                image = null;
            }
            return image;
        }

        /// <summary>
        /// Tries native resource kinds in a fixed order and returns the first that decodes: numeric
        /// type 10, a bitmap resource, a resource of type "GIF", then numeric types 2 and 3. Each
        /// attempt returns null rather than throwing, so a miss falls through to the next.
        /// </summary>
        public BitmapImage getBitmapImageFromNativeModule(string imageName, IntPtr hMod, bool bMakeBmpTransparent = true)
        {
            BitmapImage image = null;

            image = getBitmapImageFromRCDATA(imageName, hMod, 10);    //GIF from better clsBitmap from Controlib.dll
            if (image == null)
            {
                image = getBitmapImageFromBMP(imageName, hMod, bMakeBmpTransparent);   //BMP from RCDATA_BMP
            }
            if (image == null)
            {
                image = getBitmapImageFromGIF(imageName, hMod); //GIF from GIF resources
            }
            if (image == null)
            {
                image = getBitmapImageFromRCDATA(imageName, hMod, 2);   //BMP from better clsBitmap
            }
            if (image == null)
            {
                image = getBitmapImageFromRCDATA(imageName, hMod, 3);   //ICO from better clsBitmap
            }

            return image;
        }

        public BitmapImage getBitmapImage(string imageName, string dllName, bool bMakeBmpTransparent = true)
        {
            BitmapImage image = null;
            // A blank module name returns null before the cache is consulted, and nothing is
            // cached.
            if (string.IsNullOrWhiteSpace(dllName))
            {
                return image;
            }
            // The cache is checked before dllName is used, so the first result stored for an image
            // name, even null, is returned whatever module is requested.
            if (this._Bitmaps.TryGetValue(imageName, out image))
            {
                return image;
            }

            // An existing file is loaded directly. The name is made a full path for the absolute
            // Uri.
            if (System.IO.File.Exists(imageName))
            {
                image = new System.Windows.Media.Imaging.BitmapImage(new Uri(Path.GetFullPath(imageName), UriKind.Absolute));
            }
            if (image == null)
            {
                try
                {
                    // Managed assemblies are tried first; the module is opened natively only when
                    // no assembly is available.
                    string fullPathToDll = findFullPathToDll(dllName);
                    Assembly asm = getResourceAssembly(fullPathToDll);
                    if (asm != null)
                    {
                        image = getBitmapImageFromAssembly(imageName, asm);
                    }
                    else
                    {
                        IntPtr hMod = getModuleHandle(fullPathToDll);
                        if (hMod != IntPtr.Zero)
                        {
                            image = getBitmapImageFromNativeModule(imageName, hMod, bMakeBmpTransparent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    image = null;
                }
            }

            // Stores the result, including null, unless an entry for that name already exists.
            if (!this._Bitmaps.ContainsKey(imageName))
            {
                this._Bitmaps.Add(imageName, image);
            }
            return image;
        }

        /// <summary>
        /// Looks up the row whose Key equals the ID; for example, 42 gives the filter "[Key] = 42".
        /// The module name is TableorFileName plus ".dll" and the resource name is BitmapId, taken
        /// from the first matching row only. Any failure yields null.
        /// </summary>
        public BitmapImage getBitmapImageFromDbId(int nImageIdFromAstorBitmapsDB)
        {
            BitmapImage image = null;

            try
            {
                DataTable dt = AstorBitmaps.Instance.getBitmapIndexTable();
                string query = "[Key] = " + nImageIdFromAstorBitmapsDB.ToString();
                DataRow[] foundRows = dt.Select(query);
                //No results
                if (foundRows.Length == 0)
                {
                    return null;
                }
                string dllName = (foundRows[0]["TableorFileName"] as string) + ".dll";
                string resName = (foundRows[0]["BitmapId"] as string);
                image = getBitmapImage(resName, dllName);
            }
            catch (Exception e)
            {
            }

            return image;
        }

        /// <summary>
        /// Convert resource (.RC) to BitmapImage
        /// </summary>
        /// <param name="hMod"></param>
        /// <param name="type"> 10-> GIF, 2->BMP RC, 3->ICO</param>
        /// <returns></returns>
        public BitmapImage getBitmapImageFromRCDATA(string imageName, IntPtr hMod, int type)
        {
            BitmapImage image = null;
            try
            {
                // The resource name is the image name without its extension, so "arrow.gif" is
                // looked up as "arrow" under the given numeric type.
                IntPtr hRes = NativeMethods.FindResource(hMod, Path.GetFileNameWithoutExtension(imageName), type);

                image = getBitmapImageFromResource(hRes, hMod);
            }
            catch(Exception)
            {

            }
            return image;
        }

        public BitmapImage getBitmapImageFromGIF(string imageName, IntPtr hMod)
        {
            BitmapImage image = null;
            try
            {
                // Same lookup as getBitmapImageFromRCDATA, but under the named resource type
                // "GIF".
                IntPtr hRes = NativeMethods.FindResource(hMod, Path.GetFileNameWithoutExtension(imageName), "GIF");
                image = getBitmapImageFromResource(hRes, hMod);
            }
            catch(Exception)
            {

            }
            return image;
        }

        /// <summary>
        /// Copies the resource bytes into a managed array and decodes them. OnLoad makes EndInit
        /// read all the data, so disposing the stream right afterwards does not affect the image. A
        /// zero resource handle returns null.
        /// </summary>
        private BitmapImage getBitmapImageFromResource(IntPtr hRes, IntPtr hMod)
        {
            BitmapImage imgSource = null;
            try
            {
                if (hRes != IntPtr.Zero)
                {
                    uint nSize = NativeMethods.SizeofResource(hMod, hRes);
                    IntPtr pRes = NativeMethods.LockResource(NativeMethods.LoadResource(hMod, hRes));
                    byte[] bin = new byte[nSize];
                    Marshal.Copy(pRes, bin, 0, (int)nSize);

                    using (MemoryStream stream = new MemoryStream(bin))
                    {
                        imgSource = new BitmapImage();
                        imgSource.BeginInit();

                        stream.Seek(0, System.IO.SeekOrigin.Begin);

                        imgSource.CacheOption = BitmapCacheOption.OnLoad;
                        imgSource.StreamSource = stream;
                        imgSource.EndInit();
                        imgSource.StreamSource.Dispose();
                    }
                }
            }
            catch(Exception)
            {

            }
            return imgSource;
        }

        /// <summary>
        /// Decodes a bitmap resource named by the image name without extension, optionally making
        /// the (192,192,192) gray transparent. It is re-encoded as PNG so the alpha channel carries
        /// into the BitmapImage. The decode size is pinned to the source size, and OnLoad lets both
        /// the stream and the bitmap be disposed afterwards.
        /// </summary>
        public BitmapImage getBitmapImageFromBMP(string imageName, IntPtr hMod, bool bMakeBmpTransparent = true)
        {
            BitmapImage imgSource = null;
            try
            {
                Bitmap bmp = Bitmap.FromResource(hMod, Path.GetFileNameWithoutExtension(imageName));
                if (bMakeBmpTransparent)
                {
                    bmp.MakeTransparent(Color.FromArgb(192, 192, 192));
                }
                imgSource = new BitmapImage();

                MemoryStream stream = new MemoryStream();
                bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                imgSource.BeginInit();
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                imgSource.CacheOption = BitmapCacheOption.OnLoad;
                imgSource.StreamSource = stream;
                imgSource.DecodePixelHeight = bmp.Height;
                imgSource.DecodePixelWidth = bmp.Width;
                imgSource.EndInit();
                imgSource.StreamSource.Dispose();

                bmp.Dispose();
                bmp = null;
                stream.Dispose();
                stream = null;
            }
            catch(Exception e)
            {

            }
            return imgSource;
        }
    }
}
