/*
 * A single shared instance, built by the static field initializer, reads eleven resource groups of
 * the assembly and indexes every entry named like "Name_WxH". Entries that share a name are
 * collected under one CachedImageInfo, keyed by the lowercased "group.name". That info records
 * each size found and the ResourceManager that owns it. The static GetImage overloads look up this
 * cache and fall back to another stored size or to an embedded placeholder picture. The ImageList
 * helpers fill Windows Forms image lists through the same lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.Linq;

namespace Midetec.ImageLib
{
    public class WinImageProvider
    {
        private readonly object lockMonitor = new object();
        /// <summary>
        /// Maps lowercased "group.name" keys, such as "edit.save", to their image info.
        /// </summary>
        internal Dictionary<string, CachedImageInfo> _imageDictionary = new Dictionary<string, CachedImageInfo>();
        /// <summary>
        /// Maps lowercased group names, such as "edit", to their ResourceManager.
        /// </summary>
        internal Dictionary<string, ResourceManager> _mgrDictionary = new Dictionary<string, ResourceManager>();

        private static readonly WinImageProvider _instance = new WinImageProvider();

        private WinImageProvider()
        {
            ResourceManager[] list = {
                                         new ResourceManager("Midetec.ImageLib.Application", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Checklist", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Commands", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Common", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Correspondence", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Ecert", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Edit", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Filetypes", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Infoportal", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Person", typeof (Edit).Assembly),
                                         new ResourceManager("Midetec.ImageLib.Turnoverdeclaration", typeof (Edit).Assembly)
                                     };

            //populate image dictionary cache
            foreach (ResourceManager mgr in list)
            {
                // Each group has its own try block. An error in one group, such as a duplicate
                // group key, is logged and the remaining groups are still read. Entries added from
                // the failed group before the error stay in the cache.
                try
                {
                    string grp = mgr.BaseName.Replace("Midetec.ImageLib.", "");
                    string group = grp.ToLower();
                    _mgrDictionary.Add(group, mgr);

                    ResourceSet collection = mgr.GetResourceSet(CultureInfo.CurrentCulture, true, true);

                    foreach (DictionaryEntry entry in collection)
                    {
                        string resourceName = entry.Key.ToString();

                        // The last underscore splits name from size. For example, "Save_As_16x16"
                        // in the Edit group gives name "Save_As", size "16x16" and key
                        // "edit.save_as".
                        int index = resourceName.LastIndexOf("_");

                        if (index >= 0)
                        {
                            string name = resourceName.Substring(0, index);
                            string key = group + "." + name.ToLower();

                            string size = resourceName.Substring(index + 1);

                            // Every entry must end in "_WxH" with integer sides. Any other entry is
                            // skipped.
                            var xIndex = size.IndexOf("x");
                            int w, h;
                            if (xIndex < 0 || !int.TryParse(size.Substring(0, xIndex), out w) || !int.TryParse(size.Substring(xIndex + 1), out h))
                                continue;

                            // The original-case group and name are stored because the name is
                            // later used to rebuild the exact resource name.
                            add(key, grp, name, mgr, w, h);

                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                }
            }
        }

    /// <summary>
    /// The first size seen for a key creates its entry and fixes its group, template and manager.
    /// Later sizes are only appended, in the order the resource set yields them, and a repeated
    /// size is appended again.
    /// </summary>
    private void add(string key, string group, string name, ResourceManager mgr,int w, int h)
        {
            if (!_imageDictionary.ContainsKey(key))
            {
                _imageDictionary.Add(key, new CachedImageInfo());
                _imageDictionary[key].Name = key;
                _imageDictionary[key].Group = group;
                _imageDictionary[key].ResourceNameTemplate = name;
                _imageDictionary[key].ResourceManager = mgr;
            }

            _imageDictionary[key].AddSize(new Size(w, h));
            
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key, so callers check Contains first with a
        /// lowercased key.
        /// </summary>
        internal CachedImageInfo this[string key]
        {
            get
            {
                return _imageDictionary[key];
            }
        }

        internal bool Contains(string key)
        {
            return _imageDictionary.ContainsKey(key);
        }

        internal CachedImageInfo[] GetAllImages()
        {
            return _imageDictionary.Values.ToArray();
        }

        public static void Refresh()
        {
        }

        public static CachedImageInfo[] GetImages()
        {
            return _instance.GetAllImages();
        }

        public static bool ContainsKey(string key)
        {
            return _instance.Contains(key.ToLower());
        }

        /// <summary>
        /// Parses a key such as "edit.save_16x16" into name "edit.save" and size 16x16. A key
        /// without an underscore or without an x-separated size throws instead of giving the
        /// placeholder.
        /// </summary>
        public static Image GetImage(string key)
        {
            int index = key.LastIndexOf("_");
            string name = key.Substring(0, index);
            string[] split = key.Substring(index + 1).Split("x".ToCharArray());
            Size size = new Size(int.Parse(split[0]), int.Parse(split[1]));
            return GetImage(name, size);
        }

        public static Image GetImage(string key, int widthAndHeight)
        {
            return GetImage(key, new Size(widthAndHeight, widthAndHeight));
        }

        public static Image GetImage(string key, Size size)
        {
            key = key.ToLower();

            // A key needs a group and a name separated by a dot, so "save" alone gives the
            // placeholder.
            if (key.Split(new[] { '.' }).Length < 2)
            {
                return GetMissingImage();
            }

            if (!_instance.Contains(key))
            {
                return GetMissingImage();
            }

            CachedImageInfo info = _instance[key];

            // Sizes must match exactly in width and height. Otherwise the first stored size
            // narrower than requested wins, in stored order. For example, with 16x16 then 32x32
            // stored, a request for 48x48 returns 16x16, and if no stored size is narrower the
            // placeholder is returned.
            if (!info.HasSize(size))
            {
                foreach (Size s in info.Sizes)
                {
                    if (s.Width < size.Width)
                    {
                        return info.GetImage(s);
                    }
                }
                return GetMissingImage();
            }

            return info.GetImage(size);
        }

        public static Image GetMissingImage()
        {
            // The embedded PNG is loaded again on each call, so every caller gets its own Image.
            return Image.FromStream(typeof(WinImageProvider).Assembly.GetManifestResourceStream("Midetec.ImageLib.images.image-missing.png"));
        }

        public static ImageList CreateImageList(Size size, params string[] keys)
        {
            ImageList list = new ImageList()
                                 {
                                     ColorDepth = ColorDepth.Depth32Bit,
                                     ImageSize = size
                                 };

            FillImageList(list, keys);
            return list;
        }

        public static void FillImageList(ImageList list, params string[] keys)
        {
            foreach (string key in keys)
            {
                // Each image is fetched at the list's ImageSize and stored under the key as
                // passed. Unknown keys therefore still get an entry, holding the placeholder.
                list.Images.Add(key, GetImage(key, list.ImageSize));
            }
        }
    }

    public class CachedImageInfo
    {
        List<Size> _sizes = new List<Size>();

        public void AddSize(Size size)
        {
            _sizes.Add(size);
        }

        public Size[] Sizes
        {
            get
            {
                // Returns a copy, so callers cannot change the stored sizes.
                return _sizes.ToArray();
            }
        }

        public string Name { get; set; }
        public string Group { get; set; }
        public string ResourceNameTemplate { get; set; }
        /// <summary>
        /// Appended after the size when the name is rebuilt. A null value adds nothing.
        /// </summary>
        public string ResourceNameTemplateExtension { get; set; }
        public ResourceManager ResourceManager { get; set; }
        

        public string GetImageResourcename(Size size)
        {
            // For template "Save" and size 16x16 this builds "Save_16x16".
            return ResourceNameTemplate + "_" + size.Width + "x" + size.Height + ResourceNameTemplateExtension;
        }

        public Image GetImage(Size size)
        {
            string name = GetImageResourcename(size);
            return ((Image)ResourceManager.GetObject(name));
        }

        public bool HasSize(Size size)
        {
            return _sizes.Contains(size);
        }
    }
}
