using System;
using System.Linq;
using System.Web;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Builds an image URL from a path, a base name, an optional size suffix and an extension.
    /// Instances are shared statics in WebImages, so the setters change the image for every caller.
    /// </summary>
    public class WebImagePath
    {

        WebImageSizeAvailable _available;
        public WebImageSizeAvailable AvailableSizes
        {
            get { return _available; }
            set { _available = value; }
        }

        string _imageBaseName;
        string _fileExtension;
        bool _customName;
        string _imagePathToRoot;

        /// <summary>
        /// Without a custom name, the suffix is the first three characters of the WebImageSize enum
        /// name. A name shorter than three characters throws ArgumentOutOfRangeException. An
        /// undefined enum value gives a null name and throws NullReferenceException. Example:
        /// "Tags", "images/webImages/", "png" and a size named _16x16 give
        /// "images/webImages/Tags_16.png".
        /// </summary>
        public string getFullImageName(WebImageSize size)
        {
            if (!_customName)
            {
                // The first declared name of the value: the later old spellings (img16, Size24, ...) share
                // the numbers, and Enum.GetName could return any of them.
                string sizeName = typeof(WebImageSize).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
                    .FirstOrDefault(f => (WebImageSize)f.GetValue(null) == size)?.Name;
                sizeName = sizeName.Substring(0, 3);
                return string.Format(@"{0}{1}{2}.{3}", 
                    _imagePathToRoot, _imageBaseName, sizeName, FileExtension);
            }
            else
            {
                // A custom name ignores size. For sprite entries this yields
                // "images/webImages/svg/midetec.svg?Status_Red#Status_Red".
                return string.Format(@"{0}{1}.{2}", 
                    _imagePathToRoot, _imageBaseName, FileExtension);
            }
        }

        public string ImageBaseName
        {
            get { return _imageBaseName; }
            set { _imageBaseName = value; }
        }

        public string FileExtension
        {
            get { return _fileExtension; }
            set { _fileExtension = value; }
        }

        public bool CustomName
        {
            get { return _customName; }
            set { _customName = value; }
        }

        public string ImagePathToRoot
        {
            get { return _imagePathToRoot; }
            set { _imagePathToRoot = value; }
        }

        public WebImagePath(String name, String path, String extension, WebImageSizeAvailable availableSizes = WebImageSizeAvailable.All, bool customName = false)
        {
            _imageBaseName = name;
            _imagePathToRoot = path;
            _fileExtension = extension;
            _available = availableSizes;
            _customName = customName;
        }

        /// <summary>
        /// Sprite constructor: every icon comes from the same midetec.svg file. The symbol name goes
        /// both into the query string and into the fragment that selects the symbol. AvailableSizes
        /// is None because the size suffix is never used.
        /// </summary>
        public WebImagePath(String name)
        {

            _imageBaseName = "midetec";
            _imagePathToRoot = @"images/webImages/svg/";
            _fileExtension = "svg?" + name + "#" + name;
            _available = WebImageSizeAvailable.None;
            _customName = true;
        }

    }

}
