using System.Collections.Generic;

namespace Editing.Forms
{
    /// <summary>
    /// What Jianyin.SetMaterial makes a draft from: the template's name, the mode (发布 publishes)
    /// and the videos.
    /// </summary>
    public class MaterialsData
    {
        public List<FileData> fileDatas = new List<FileData>();
        public string mode;
        public string modelname;
    }

    /// <summary>
    /// One video: its folder, file name and size.
    /// </summary>
    public class FileData
    {
        public string foldername;
        public string filename;
        public int videoW;
        public int videoH;
    }
}
