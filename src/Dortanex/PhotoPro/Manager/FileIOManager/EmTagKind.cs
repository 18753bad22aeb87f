namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// Tag情報の種類
    /// </summary>
    public enum EmTagKind : uint
    {
        /// <summary>
        /// Kinds below the raw-format flags hold the IFD number in bits 16-23 and leave the low 16
        /// bits free. TAG_KIND_MASK therefore recovers the kind from a combined value.
        /// </summary>
        TAG_KIND_0TH            = 0x00000000,    /*!< 0th IFD */
        TAG_KIND_1TH            = 0x00010000,    /*!< 1th IFD */
        /// <summary>
        /// The numeric values do not follow the Sub0/Sub1/Sub2 order, so compare kinds by name and
        /// never by range.
        /// </summary>
        TAG_KIND_0TH_SUB0       = 0x00050000,    /*!< 0th Sub0 IFD */
        TAG_KIND_0TH_SUB1       = 0x00030000,    /*!< 0th Sub1 IFD */
        TAG_KIND_0TH_SUB2       = 0x00060000,    /*!< 0th Sub2 IFD */
        TAG_KIND_EXIF           = 0x00020000,    /*!< EXIF    */
        TAG_KIND_INTE           = 0x00040000,    /*!< 相互運用フォーマット */
        TAG_KIND_NOTE           = 0x00080000,    /*!< 自由フォーマット */
        TAG_KIND_GPS            = 0x00070000,    /*!< GPS情報  */
        TAG_KIND_PROP           = 0x00100000,    /*!< 固有情報 */
        TAG_KIND_SPP1           = 0x00210000,    /*!< JPEG-SPPヘッダ情報１ 画像処理範囲、画像データフォーマット */
        TAG_KIND_SPP2           = 0x00220000,    /*!< JPEG-SPPヘッダ情報２ 画像ヘッダ情報 */
        TAG_KIND_SPP3           = 0x00230000,    /*!< JPEG-SPPヘッダ情報３ X3FSpec情報 */
        TAG_KIND_SPPA           = TAG_KIND_SPP1,   /*!< SPPセクションの先頭 */
        // 呼び出し側で使われている別名（SPPAグループ1〜3、カラー・参照・白黒）
        AdjustIfd1stTag = TAG_KIND_SPP1, AdjustIfd2ndTag = TAG_KIND_SPP2, AdjustIfd3rdTag = TAG_KIND_SPP3,
        EM_IFD_SPPA_GROUP1 = TAG_KIND_SPP1, EM_IFD_SPPA_GROUP2 = TAG_KIND_SPP2, EM_IFD_SPPA_GROUP3 = TAG_KIND_SPP3,
        PhotoProColor = TAG_KIND_SPP1, PhotoProColorNor2 = TAG_KIND_SPP2, PhotoProColorNor3 = TAG_KIND_SPP3,
        TAGKIND_DEVICE7 = TAG_KIND_SPP1, TAGKIND_DEVICE8 = TAG_KIND_SPP2, TAGKIND_DEVICE9 = TAG_KIND_SPP3,
        TagADJCOL_ORG = TAG_KIND_SPP1, TagADJREF = TAG_KIND_SPP2, TagADJBW_Org = TAG_KIND_SPP3,
        TAG_KIND_DNG_PRIVATEDATA= 0x00300000,    /*!< DNGプライベートデータ */
        TAG_KIND_Oth_EXTCAMERA0 = 0x00400000,    /*!< Other IFD(補完データ　全種共通)*/
        TAG_KIND_Oth_EXTCAMERA1 = 0x00410000,    /*!< Other IFD(補完データ　メーカー固有) */
        TAG_KIND_Oth_EXTCAMERA2 = 0x00420000,    /*!< Other IFD */
        TAG_KIND_Oth_EXTCAMERA3 = 0x00430000,    /*!< Other IFD */
        TAG_KIND_Oth_EXTCAMERA4 = 0x00440000,    /*!< Other IFD */
        TAG_KIND_Oth_EXTCAMERA5 = 0x00450000,    /*!< Other IFD */
        TAG_KIND_Oth_EXTCAMERA6 = 0x00460000,    /*!< Other IFD */

        /// <summary>
        /// From here each kind is a single high bit, so these kinds never collide with the IFD
        /// kinds in bits 16-23.
        /// </summary>
        TAG_KIND_HED            = 0x01000000,    /*!< ＲＡＷ独自フォーマット ヘッダ情報 */
        TAG_KIND_EXTHED         = 0x02000000,    /*!< ＲＡＷ独自フォーマット 拡張ヘッダ情報 */
        TAG_KIND_V4HED          = 0x04000000,    /*!< Foveon V4向けにＲＡＷ独自フォーマット ヘッダ情報を定義(暫定) */
        TAG_KIND_V4EXTHED       = 0x08000000,    /*!< Foveon V4向けにＲＡＷ独自フォーマット 拡張ヘッダ情報を定義(暫定) */
        TAG_KIND_PARAM          = 0x10000000,    /*!< 画像処理パラメータ情報 */

        /// <summary>
        /// The low 16 bits are kept apart from the kind bits. Example: 0x00210005 &amp;
        /// TAG_KIND_MASK gives TAG_KIND_SPP1.
        /// </summary>
        TAG_KIND_SPP_MASK       = 0x0000ffff,   /*!< SPP TAG IFD 抽出マスク */
        TAG_KIND_MASK           = 0xffff0000,    /*!< TAG IFD 抽出マスク */
        /// <summary>
        /// This mask also keeps bits 12-15, so it separates the SPPA variants under
        /// TAG_KIND_DNG_PRIVATEDATA. Example: 0x00302000 stays 0x00302000.
        /// </summary>
        TAG_KIND_DNG_PRIVATE_DATA_MASK
                                = 0xfffff000     /*!< DNGプライベート TAG IFD 抽出マスク */
    }
    public enum EmTagKindDNGImage : uint
    {
        TAG_KIND_DNG_PREVIEW_COLOR  = 0x00000000, //!< DNG画像格納位置、プレビュー表示用カラー画像 
        TAG_KIND_DNG_THUMB_COLOR    = 0x00000010, //!< DNG画像格納位置、サムネイル表示用カラー画像 
        TAG_KIND_DNG_PREVIEW_BW     = 0x00000020, //!< DNG画像格納位置、プレビュー表示用白黒画像 
        TAG_KIND_DNG_THUMB_BW       = 0x00000030
    }
    public enum EmTagKindDNGSPPA : uint
    {
        /// <summary>
        /// Each value is TAG_KIND_DNG_PRIVATEDATA plus a variant in bits 12-15. It matches only
        /// under TAG_KIND_DNG_PRIVATE_DATA_MASK.
        /// </summary>
        TAG_KIND_DNG_PV_SPPA1 = 0x00301000,   //!< DNGのPrivateData SPPA1形式 
        TAG_KIND_DNG_PV_SPPA2 = 0x00302000,   //!< DNGのPrivateData SPPA2形式 
        TAG_KIND_DNG_PV_SPPA3 = 0x00303000,   //!< DNGのPrivateData SPPA3形式 
        I_ADJ_COL_ORG = TAG_KIND_DNG_PV_SPPA1, I_ADJ_REF = TAG_KIND_DNG_PV_SPPA2, I_ADJ_BW_ORG = TAG_KIND_DNG_PV_SPPA3,   // 呼び出し側の別名
    }
}
