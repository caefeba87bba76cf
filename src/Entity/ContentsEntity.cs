/*
 * Holds serializable records for content files and for sounds; each SoundInfo keeps two file paths
 * beside one full ContentsInfo record for each of those files.
 */
using Entity;

namespace Entity
{
    public class ContentsEntity
    {
        [System.Serializable]
        public class ContentsInfo
        {
            public int file_type_id;
            public string release_id;
            public string org_name;
            public string file_name;
            public string directory;
            public string file_path;
            public string file_url;
            /// <summary>
            /// Size is a string, so numeric size checks must parse it first.
            /// </summary>
            public string file_size;
            public string file_hash;
        }

        [System.Serializable]
        public class SoundInfo
        {
            public string sheet_name;
            public string acb_path;
            public string awb_path;
            public ContentsEntity.ContentsInfo acbContentsInfo;
            public ContentsEntity.ContentsInfo awbContentsInfo;
        }
    }
}
