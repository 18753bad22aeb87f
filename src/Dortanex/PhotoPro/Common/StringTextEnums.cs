#region Using Directives


#endregion

namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// Defines the set of target codes for each resource data item (DORTANEXResult)
    //  文字列リソースID定義　Resultのフォルダと一致すること！！！
    /// </summary>
    
    public enum StringTextEnums : uint
    {
        // -------  共通コントロール系 -----
        E_STR_COMMON_SPN                = 100,        // 数値入力コントロール
        /// <summary>
        /// Ids 100 to 105 are the shared control strings. Every member has an explicit value, so
        /// moving a line never changes its number. A new entry must take a number no other member
        /// uses, or two names would share one string.
        /// </summary>
        E_STR_COMMON_TRACKBAR           = 101,        // トラックバー
        E_STR_COMMON_COMBO              = 102,        // コンボボックス
        E_STR_COMMON_COMBO_DISABLE      = 103,        // コンボボックス(値が未設定の場合)      
        E_STR_COMMON_SETTING_ORIGINAL   = 104,        // 撮影条件設定名(カメラ内データ)
        E_STR_COMMON_SETTING_NOTITLE    = 105,        // 撮影条件設定名(名称無し)
        ModWorldNul = E_STR_COMMON_SETTING_NOTITLE,
        // ---------------------------------
        // ---------  ホワイトバランス設定 --- 
        E_STR_WB_SUNLIGHT               = 106,       // WB 太陽光(X3F)
        /// <summary>
        /// White-balance ids start at 106, but the group is not one run. It continues at 133, 134
        /// and 145, so the numeric order differs from the declaration order.
        /// </summary>
        E_STR_WB_DAYLIGHT               = 107,       // WB デーライト
        E_STR_WB_SHADE                  = 108,       // WB 日陰
        E_STR_WB_OVERCAST               = 109,       // WB 曇天
        E_STR_WB_CLOUDY                 = 110,       // WB 雲天
        E_STR_WB_INCANDESCENT           = 111,       // WB 白熱灯
        E_STR_WB_TUNGSTEN               = 112,       // WB タングステン
        E_STR_WB_FLUORESCENT            = 113,       // WB 蛍光灯
        E_STR_WB_FLASH                  = 114,       // WB フラッシュ
        E_STR_WB_AUTO                   = 115,       // WB オート
        E_STR_WB_MONOCHROME             = 116,       // WB モノクローム
        E_STR_WB_ORIGINAL               = 117,       // WB カメラ設定(X3F固有)
        /// <summary>
        /// Custom and colour-temperature white balance sit at 133 and 134, after the colour-mode
        /// and aspect numbers began. Lookups go by value, so the position of this line in the list
        /// has no effect.
        /// </summary>
        E_STR_WB_CUSTOM                 = 133,       // WB カスタム
        E_STR_WB_COLTEMP                = 134,       // WB カラーテンプレチャー
        /// <summary>
        /// Auto light source is 145, which falls in the middle of the aspect-ratio range (139 to
        /// 152).
        /// </summary>
        E_STR_WB_AUTO_LIGHTSOURCE       = 145,       // WB オート光源
        // ---------  露出モード設定 ------- 
        E_STR_EXP_MODE_P                = 118,       // 露出 P
        /// <summary>
        /// The exposure modes P, A, S and M are 118 to 121. The "other than P" entry is 131,
        /// outside that run.
        /// </summary>
        E_STR_EXP_MODE_A                = 119,       // 露出 A
        E_STR_EXP_MODE_S                = 120,       // 露出 S
        E_STR_EXP_MODE_M                = 121,       // 露出 M
        E_STR_EXP_MODE_O                = 131,       // 露出 P以外
        // ---------  彩度モード設定 ------- 
        E_STR_COLMODE_STANDARD          = 122,       // 彩度 スタンダード
        /// <summary>
        /// Colour-mode ids 122 to 128 are the first run. More follow at 135 to 138 and 155 to 172,
        /// so code that walks this group cannot assume a single contiguous block.
        /// </summary>
        E_STR_COLMODE_VIVID             = 123,       // 彩度 ビビッド
        E_STR_COLMODE_NEUTRAL           = 124,       // 彩度 ニュートラル        
        E_STR_COLMODE_PORTRAIT          = 125,       // 彩度 ポートレート
        E_STR_COLMODE_LANDSCAPE         = 126,       // 彩度 風景
        E_STR_COLMODE_FOVBLUE           = 127,       // 彩度 FOVブルー
        E_STR_COLMODE_ORIGINAL          = 128,       // 彩度 露出固有 
        /// <summary>
        /// The four extended entries take 135 to 138, between the aspect block and the newer colour
        /// modes.
        /// </summary>
        E_STR_COLMODE_F23EXT1           = 135,       // 彩度 Fov2.3用エクステンデッド1
        E_STR_COLMODE_F23EXT2           = 136,       // 彩度 Fov2.3用エクステンデッド2
        E_STR_COLMODE_F23EXT3           = 137,       // 彩度 Fov2.3用エクステンデッド3
        E_STR_COLMODE_F23EXT4           = 138,       // 彩度 Fov2.3用エクステンデッド4
        /// <summary>
        /// From 155 to 172 the colour-mode ids run without a gap, up to the highest number below
        /// 999.
        /// </summary>
        E_STR_COLMODE_TEAL_AND_ORANGE   = 155,       // 彩度 ティール&オレンジ
        E_STR_COLMODE_OFF               = 156,       // 彩度 オフ
        E_STR_COLMODE_POWDERBLUE        = 157,       // 彩度 パウダーブルー
        E_STR_COLMODE_DUOTONE           = 158,       // 彩度 デュオトーン
        E_STR_COLMODE_DUOTONE_R1        = 159,       // 彩度 デュオトーンR1
        E_STR_COLMODE_DUOTONE_OR1       = 160,       // 彩度 デュオトーンOR1
        E_STR_COLMODE_DUOTONE_YE1       = 161,       // 彩度 デュオトーンYE1
        E_STR_COLMODE_DUOTONE_YG1       = 162,       // 彩度 デュオトーンYG1
        E_STR_COLMODE_DUOTONE_G1        = 163,       // 彩度 デュオトーンG1
        E_STR_COLMODE_DUOTONE_G2        = 164,       // 彩度 デュオトーンG2
        E_STR_COLMODE_DUOTONE_B1        = 165,       // 彩度 デュオトーンB1
        E_STR_COLMODE_DUOTONE_B2        = 166,       // 彩度 デュオトーンB2
        E_STR_COLMODE_DUOTONE_P1        = 167,       // 彩度 デュオトーンP1
        E_STR_COLMODE_DUOTONE_M1        = 168,       // 彩度 デュオトーンM1
        E_STR_COLMODE_WARMGOLD          = 169,       // 彩度 ウォームゴールド
        E_STR_COLMODE_RICH              = 170,       // 彩度 リッチ
        E_STR_COLMODE_CALM              = 171,       // 彩度 カーム
        E_STR_COLMODE_LOOK              = 172,       // 彩度 ルック
        // ---------  ファイルダイアログフィルタ文字列     
        E_STR_OFNFILTER_ALL             = 129,       // [すべて(*.*)|*.x3f;*.jpg;*.tif;*.dng;*.avi],        *.x3f;*.jpg;*.tif;*.dng;*.avi
        /// <summary>
        /// This id and the one above hold file-dialog filter text in "description|pattern" pairs,
        /// the form the .NET Filter property expects. The bars must stay in the translated text for
        /// the dialog to parse it.
        /// </summary>
        E_STR_OFNFILTER_EXE             = 130,       // [プログラム(*.exe)|*.exe],                        *.exe
        //エクストラ
        E_STR_OF                        = 132,       // ファイル失敗
        // --- アスペクトモード追加対応　共通文字列
        E_STR_ASPECT_3_2                = 139,       // アスペクト 3:2               2013.02.21
        /// <summary>
        /// Aspect ratios 3:2 to 1:1 use 139 to 143. The 7:6 entry jumps to 146 because 144 and 145
        /// were already taken.
        /// </summary>
        E_STR_ASPECT_21_9               = 140,       // アスペクト 21:9              2013.02.21
        E_STR_ASPECT_16_9               = 141,       // アスペクト 16:9              2013.02.21
        E_STR_ASPECT_4_3                = 142,       // アスペクト 4:3               2013.02.21
        E_STR_ASPECT_1_1                = 143,       // アスペクト 1:1               2013.02.21
        E_STR_ASPECT_7_6                = 146,       // アスペクト 7:6               2013.02.21
        /// <summary>
        /// The DC aspect variants are 147 to 152, in the same ratio order as the plain entries
        /// except that 1:1 comes after 7:6 here.
        /// </summary>
        E_STR_ASPECT_DC_3_2             = 147,       // アスペクト DC 3:2            2013.02.21
        E_STR_ASPECT_DC_21_9            = 148,       // アスペクト DC 21:9           2013.02.21
        E_STR_ASPECT_DC_16_9            = 149,       // アスペクト DC 16:9           2013.02.21
        E_STR_ASPECT_DC_4_3             = 150,       // アスペクト DC 4:3            2013.02.21
        E_STR_ASPECT_DC_7_6             = 151,       // アスペクト DC 7:6            2013.02.21
        E_STR_ASPECT_DC_1_1             = 152,       // アスペクト DC 1:1            2013.02.21
        //
        E_STR_ASPECT_r2_1               = 153,       // アスペクト Reg：Xseed200/Yseed100 2013.02.21
        /// <summary>
        /// Both r2_1 entries carry the same trailing comment, but they are separate ids (153 and
        /// 154) and so resolve to separate strings.
        /// </summary>
        E_STR_ASPECT_DC_r2_1            = 154,       // アスペクト Reg：Xseed200/Yseed100 2013.02.21

        /// <summary>
        /// Value 144 is declared after 154. That is harmless, because only the number matters when
        /// a string is looked up.
        /// </summary>
        E_STR_ASPECT_ORIGINAL           = 144,       // アスペクト 比率調整前          2013.02.21
        
        // --- サムネイル操作画面    
        E_STR_THUMB_TITLE                   = 999,     // サムネイルウィンドウタイトル
        /// <summary>
        /// The thumbnail-screen block starts at 999, one below the round 1000 the rest of the block
        /// uses, and runs without a gap to 1054.
        /// </summary>
        E_STR_THUMB_COMPUTER                = 1000,    // サムネイルのコンピュータ表示  
        E_STR_THUMB_IMG_INFO                = 1001,    // サムネイル一覧の表示詳細ペイン
        E_STR_THUMB_FILENAME                = 1002,    // サムネイルのファイル名
        E_STR_THUMB_DISPLAY_FILTER          = 1003,    // サムネイル表示フィルタ
        E_STR_THUMB_DISP_ALL_IMG            = 1004,    // サムネイル フィルタ表示形式： 表示拡張子すべて
        E_STR_THUMB_DISP_ONLY_X3F           = 1005,    // サムネイル フィルタ表示形式： X3F
        E_STR_THUMB_DISP_ONLY_JPEG          = 1006,    // サムネイル フィルタ表示形式： Jpeg
        E_STR_THUMB_DISP_ONLY_TIFF          = 1007,    // サムネイル フィルタ表示形式： TIFF
        /// <summary>
        /// The "STILL" entries here and at 1019 are labelled as still-image DNG in their comments.
        /// The identifier name itself does not say DNG.
        /// </summary>
        E_STR_THUMB_DISP_ONLY_STILL          = 1008,    // サムネイル フィルタ表示形式：　静止画DNG
        E_STR_THUMB_DISP_MARKED             = 1009,    // サムネイル フィルタ表示形式： マークのみ
        E_STR_THUMB_DISP_UNMARKED           = 1010,    // サムネイル フィルタ表示形式： アンマークのみ
        E_STR_THUMB_DISP_LOCKED             = 1011,    // サムネイル フィルタ表示形式： ロックのみ
        E_STR_THUMB_DISP_UNLOCKED           = 1012,    // サムネイル フィルタ表示形式： アンロックのみ
        E_STR_THUMB_DISP_BW_MARKED          = 1013,    // サムネイル フィルタ表示形式： モノクロマークのみ
        E_STR_THUMB_DISP_BW_UNMARKED        = 1014,    // サムネイル フィルタ表示形式： モノクローム以外マーク
        E_STR_THUMB_DISP_IMG                = 1015,    // サムネイル フィルタ表示形式： 画像すべて
        E_STR_THUMB_DISP_X3F                = 1016,    // サムネイル フィルタ表示形式： X3Fファイルのみ
        E_STR_THUMB_DISP_JPEG               = 1017,    // サムネイル フィルタ表示形式： JPEGファイルのみ
        E_STR_THUMB_DISP_TIFF               = 1018,    // サムネイル フィルタ表示形式： TIFFファイルのみ
        E_STR_THUMB_DISP_STILL              = 1019,    // サムネイル フィルタ表示形式：　静止画DNGファイルのみ
        E_STR_THUMB_DIR_CONT_SINGLE         = 1020,    // フォルダ画像数(ファイル１点)
        E_STR_THUMB_DIR_CONT_MULTI          = 1021,    // フォルダ画像数(ファイル複数点)
        E_STR_THUMB_DIR_CONT_SIZE           = 1022,    // フォルダサイズ。MBは英字単位名を使用する。
        E_STR_THUMB_SEL_IMAGE_SINGLE        = 1023,    // 選択ファイル個数(ファイル１点)
        E_STR_THUMB_SEL_IMAGE_MULTI         = 1024,    // 選択ファイル個数(ファイル複数点)
        E_STR_THUMB_SEL_IMAGE_SIZE          = 1025,    // 選択ファイルの合計サイズ。MBは英字単位名を使用する。
        E_STR_THUMB_DIR_CONTEXT_NEWDIR      = 1026,    // コンテキストメニュー：　フォルダ作成
        E_STR_THUMB_DIR_CONTEXT_CUT         = 1027,    // コンテキストメニュー：　カット
        E_STR_THUMB_DIR_CONTEXT_COPY        = 1028,    // コンテキストメニュー：　コピー
        E_STR_THUMB_DIR_CONTEXT_PAST        = 1029,    // コンテキストメニュー：　ペースト
        E_STR_THUMB_DIR_CONTEXT_DELETE      = 1030,    // コンテキストメニュー：　削除
        E_STR_THUMB_CONTEXT_DISP_COLOR      = 1031,    // コンテキストメニュー：　カラーで開く
        E_STR_THUMB_CONTEXT_DISP_BW         = 1032,    // コンテキストメニュー：　モノクロで開く
        E_STR_THUMB_CONTEXT_DISP_NEW        = 1033,    // コンテキストメニュー：　レビューで開く
        E_STR_THUMB_CONTEXT_RENAME          = 1034,    // コンテキストメニュー：　ファイル名一括変更
        E_STR_THUMB_CONTEXT_EXTRACT_JPEG    = 1035,    // コンテキストメニュー：　同梱JEPGの出力
        E_STR_THUMB_CONTEXT_ROTATE_CW       = 1036,    // コンテキストメニュー：　右回転
        E_STR_THUMB_CONTEXT_ROTATE_CCW      = 1037,    // コンテキストメニュー：　左回転
        E_STR_THUMB_CONTEXT_MARK            = 1038,    // コンテキストメニュー：　マーク
        E_STR_THUMB_CONTEXT_BW              = 1039,    // コンテキストメニュー：　モノクローム
        E_STR_THUMB_CONTEXT_LOCK            = 1040,    // コンテキストメニュー：　ロック
        E_STR_THUMB_CONTEXT_DELETE          = 1041,    // コンテキストメニュー：　削除
        E_STR_THUMB_CONTEXT_SLIDESHOW       = 1042,    // コンテキストメニュー：　スライドショー
        E_STR_THUMB_CONTEXT_CUT             = 1043,    // コンテキストメニュー：　カット
        E_STR_THUMB_CONTEXT_COPY            = 1044,    // コンテキストメニュー：　コピー
        E_STR_THUMB_CONTEXT_PAST            = 1045,    // コンテキストメニュー：　ペースト
        E_STR_THUMB_CONTEXT_INFO            = 1046,    // コンテキストメニュー：　インフォメーション
        /// <summary>
        /// This four-split 100% entry is 1047, and another four-split 100% entry exists at 1239.
        /// They are distinct ids, so each has its own string.
        /// </summary>
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_SAMESIZE = 1047,// クイックビューコンテキストメニュー：　四分割100％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_50   = 1048,    // クイックビューコンテキストメニュー：　四分割50％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_25   = 1049,    // クイックビューコンテキストメニュー：　四分割25％
        /// <summary>
        /// The zoom steps 1047 to 1051 are in this block. Further quick-view zoom steps were added
        /// at 1217 to 1222 and 1239.
        /// </summary>
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_12_5 = 1050,    // クイックビューコンテキストメニュー：　四分割12.5％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_FIT  = 1051,    // クイックビューコンテキストメニュー：　四分割画面フィット
        E_STR_THUMB_CONTEXT_X3I_EDIT        = 1052,    // サムネイル権メニュー：　x3i編集
        E_STR_THUMB_DISP_ONLY_X3I           = 1053,    // サムネイル フィルタ表示形式： X3Iのみ
        E_STR_THUMB_DISP_X3I                = 1054,    // サムネイル フィルタ表示形式： X3I
        // --- サムネイルメニュー
        E_STR_THUMBMENU_FILE                = 1100,       // サムネイルメニュー：　ファイル
        E_STR_THUMBMENU_EDIT                = 1101,       // サムネイルメニュー：　編集
        E_STR_THUMBMENU_DISP                = 1102,       // サムネイルメニュー：　表示
        E_STR_THUMBMENU_HELP                = 1103,       // サムネイルメニュー：　ヘルプ
        E_STR_THUMBMENU_FILE_OPEN_COLOR     = 1104,       // サムネイルメニュー：　カラー状態でレビュー起動　
        E_STR_THUMBMENU_FILE_OPEN_BW        = 1105,       // サムネイルメニュー：　モノクローム状態でレビュー起動　
        E_STR_THUMBMENU_FILE_OPEN_NEW       = 1106,       // サムネイルメニュー：　新規レビュー起動　
        E_STR_THUMBMENU_FILE_RENAME         = 1107,       // サムネイルメニュー：　ファイル名一括変更　
        E_STR_THUMBMENU_FILE_SAVE           = 1108,       // サムネイルメニュー：　現像保存　
        E_STR_THUMBMENU_FILE_EXTRACT_JPEG   = 1109,       // サムネイルメニュー：　同梱JPEG出力　
        E_STR_THUMBMENU_FILE_INFO           = 1110,       // サムネイルメニュー：　プロパティ　
        E_STR_THUMBMENU_FILE_PRINTER_SETTING = 1111,      // サムネイルメニュー：　プリンタ設定　
        E_STR_THUMBMENU_FILE_PRINT          = 1112,       // サムネイルメニュー：　印刷　
        E_STR_THUMBMENU_FILE_SLIDESHOW      = 1113,       // サムネイルメニュー：　スライドショー実行　
        E_STR_THUMBMENU_FILE_PREFERENCE     = 1114,       // サムネイルメニュー：　環境設定　
        E_STR_THUMBMENU_FILE_APP_EXIT       = 1115,       // サムネイルメニュー：　アプリケーション終了　
        E_STR_THUMBMENU_EDIT_SEL_ALL        = 1116,       // サムネイルメニュー：　すべてを選択　
        E_STR_THUMBMENU_EDIT_SEL_MARK       = 1117,       // サムネイルメニュー：　マークのあるものを選択　
        E_STR_THUMBMENU_EDIT_SEL_BW         = 1118,       // サムネイルメニュー：　モノクロマークのあるものを選択　
        E_STR_THUMBMENU_EDIT_SEL_LOCK       = 1119,       // サムネイルメニュー：　ロックのあるものを選択　
        E_STR_THUMBMENU_EDIT_SEL_FREE       = 1120,       // サムネイルメニュー：　選択を解除　
        E_STR_THUMBMENU_EDIT_SEL_INVERT     = 1121,       // サムネイルメニュー：　選択の反転　
        E_STR_THUMBMENU_EDIT_ROTATE_CW      = 1122,       // サムネイルメニュー：　右回転　
        E_STR_THUMBMENU_EDIT_ROTATE_CCW     = 1123,       // サムネイルメニュー：　左回転　
        E_STR_THUMBMENU_EDIT_MARK           = 1124,       // サムネイルメニュー：　マーク　
        E_STR_THUMBMENU_EDIT_UNMARK         = 1125,       // サムネイルメニュー：　マーク解除　
        E_STR_THUMBMENU_EDIT_BW             = 1126,       // サムネイルメニュー：　モノクローム　
        E_STR_THUMBMENU_EDIT_NO_BW          = 1127,       // サムネイルメニュー：　モノクローム解除　
        E_STR_THUMBMENU_EDIT_LOCK           = 1128,       // サムネイルメニュー：　ロック　
        E_STR_THUMBMENU_EDIT_UNLOCK         = 1129,       // サムネイルメニュー：　ロック解除　
        E_STR_THUMBMENU_EDIT_DELETE         = 1130,       // サムネイルメニュー：　削除　
        E_STR_THUMBMENU_EDIT_COPY           = 1131,       // サムネイルメニュー：　コピー　
        E_STR_THUMBMENU_EDIT_PASTE          = 1132,       // サムネイルメニュー：　ペースト　
        E_STR_THUMBMENU_EDIT_CUT            = 1133,       // サムネイルメニュー：　カット　
        E_STR_THUMBMENU_EDIT_BATCH          = 1134,       // サムネイルメニュー：　一括設定　
        /// <summary>
        /// The display-size items start at 1137 because 1135 and 1136 are not used.
        /// </summary>
        E_STR_THUMBMENU_DISP_SIZE_MIN       = 1137,       // サムネイルメニュー：　最小表示　
        E_STR_THUMBMENU_DISP_SIZE_SMALL     = 1138,       // サムネイルメニュー：　小さく表示　
        E_STR_THUMBMENU_DISP_SIZE_MID       = 1139,       // サムネイルメニュー：　中くらいに表示　
        E_STR_THUMBMENU_DISP_SIZE_BIG       = 1140,       // サムネイルメニュー：　大きく表示　
        E_STR_THUMBMENU_DISP_SIZE_INFO      = 1141,       // サムネイルメニュー：　画像情報表示　
        E_STR_THUMBMENU_DISP_ONLY_X3F       = 1142,       // サムネイルメニュー：　X3Fのみ表示　
        E_STR_THUMBMENU_DISP_ONLY_JPG       = 1143,       // サムネイルメニュー：　JPGのみ表示　
        E_STR_THUMBMENU_DISP_ONLY_TIF       = 1144,       // サムネイルメニュー：　TIFのみ表示　
        E_STR_THUMBMENU_DISP_ONLY_STILL     = 1145,       // サムネイルメニュー：　静止画DNGのみ表示
        /// <summary>
        /// 1146 and 1147 share the same comment text, but they remain two separate ids.
        /// </summary>
        E_STR_THUMBMENU_DISP_ALL_FMT        = 1146,       // サムネイルメニュー：　すべての画像を表示　
        E_STR_THUMBMENU_DISP_ALL_IMG        = 1147,       // サムネイルメニュー：　すべての画像を表示　
        E_STR_THUMBMENU_DISP_MARK_IMG       = 1148,       // サムネイルメニュー：　マークのある画像のみ　
        E_STR_THUMBMENU_DISP_UNMARK_IMG     = 1149,       // サムネイルメニュー：　マークのない画像のみ　
        E_STR_THUMBMENU_DISP_BW_IMG         = 1150,       // サムネイルメニュー：　モノクロマークのある画像のみ　
        E_STR_THUMBMENU_DISP_NO_BW_IMG      = 1151,       // サムネイルメニュー：　モノクロマーク以外を表示　
        E_STR_THUMBMENU_DISP_LOCK_IMG       = 1152,       // サムネイルメニュー：　ロックのある画像のみ　
        E_STR_THUMBMENU_DISP_UNLOCK_IMG     = 1153,       // サムネイルメニュー：　ロックのない画像のみ　
        E_STR_THUMBMENU_DISP_SORT_NAME      = 1154,       // サムネイルメニュー：　名称で並び替え　
        E_STR_THUMBMENU_DISP_SORT_TYPE      = 1155,       // サムネイルメニュー：　種類で並び替え　
        E_STR_THUMBMENU_DISP_SORT_SIZE      = 1156,       // サムネイルメニュー：　サイズで並び替え　
        E_STR_THUMBMENU_DISP_SORT_DATE      = 1157,       // サムネイルメニュー：　最終更新日で並び替え　
        E_STR_THUMBMENU_DISP_INV_SORT       = 1158,       // サムネイルメニュー：　並び替えを逆順　
        E_STR_THUMBMENU_DISP_REFRESH        = 1159,       // サムネイルメニュー：　最新の情報に更新　
        E_STR_THUMBMENU_HELP_HELP           = 1160,       // サムネイルメニュー：　ヘルプ　
        E_STR_THUMBMENU_HELP_ABOUT          = 1161,       // サムネイルメニュー：　バージョン情報　
        E_STR_THUMBMENU_HELP_WWNETWORK      = 1162,       // サムネイルメニュー：　世界中のふうさんとつながる　
        E_STR_THUMBMENU_HELP_LDUPDATE       = 1163,       // サムネイルメニュー：　フォビオンレンズデータ更新　
        /// <summary>
        /// The update and version items (1181 to 1185) are declared before 1171. Declaration order
        /// here does not follow numeric order.
        /// </summary>
        E_STR_THUMBMENU_HELP_SPPUPDATE      = 1181,       // サムネイルメニュー：　DORTANEX Photo Proの更新
        E_STR_THUMBMENU_HELP_LDVERSION      = 1182,       // サムネイルメニュー：　フォビオンレンズデータ
        E_STR_THUMBMENU_HELP_ABOUT_LDUPDATE = 1183,       // 詳細バージョン情報：　フォビオン・レンズデータ更新
        E_STR_THUMBMENU_HELP_LDUPDATE_LATEST= 1184,       // フォビオンレンズデータは最新だった場合
        E_STR_THUMBMENU_HELP_SPP_CURRENT    = 1185,       // DORTANEX Photo Proの最新状態が確認済みの場合     
        /// <summary>
        /// Undo and redo are 1171 and 1172. The review menu has its own pair at 2144 and 2145.
        /// </summary>
        E_STR_THUMBMENU_EDIT_UNDO           = 1171,       // 元に戻す
        E_STR_THUMBMENU_EDIT_REDO           = 1172,       // やり直し
        E_STR_THUMBMENU_DISP_MODE_THUMB     = 1175,       // サムネイルモード
        E_STR_THUMBMENU_DISP_MODE_QUICK     = 1176,       // 四分割モード
        E_STR_THUMBMENU_DISP_VERTICAL       = 1177,       // サムネイル縦表示
        E_STR_THUMBMENU_DISP_HOLIZONTAL     = 1178,       // サムネイル横表示
        E_STR_THUMBMENU_FILE_OPEN_X3I_EDIT  = 1179,       // サムネイルメニュー：　x3i編集で開く
        E_STR_THUMBMENU_DISP_ONLY_X3I       = 1180,       // サムネイルメニュー：　X3Iのみ表示
        /// <summary>
        /// Rating and label menu ids run from 1186 to 1202 without a gap.
        /// </summary>
        E_STR_THUMBMENU_EDIT_RATING         = 1186,      // レーティング
        E_STR_THUMBMENU_EDIT_RATING_ONE     = 1187,      // レーティング１
        E_STR_THUMBMENU_EDIT_RATING_TWO     = 1188,      // レーティング２
        E_STR_THUMBMENU_EDIT_RATING_THREE   = 1189,      // レーティング３
        E_STR_THUMBMENU_EDIT_RATING_FOUR    = 1190,      // レーティング４
        E_STR_THUMBMENU_EDIT_RATING_FIVE    = 1191,      // レーティング５
        E_STR_THUMBMENU_EDIT_RATING_NONE    = 1192,      // レーティン解除
        E_STR_THUMBMENU_EDIT_LABEL          = 1193,      // ラベル
        E_STR_THUMBMENU_EDIT_LABEL_RED      = 1194,      // ラベル赤
        E_STR_THUMBMENU_EDIT_LABEL_YELLOW   = 1195,      // ラベル黄
        E_STR_THUMBMENU_EDIT_LABEL_GREEN    = 1196,      // ラベル緑
        E_STR_THUMBMENU_EDIT_LABEL_BLUE     = 1197,      // ラベル青
        E_STR_THUMBMENU_EDIT_LABEL_PURPLE   = 1198,      // ラベル紫
        E_STR_THUMBMENU_EDIT_LABEL_NONE     = 1199,      // ラベル解除
        E_STR_THUMBMENU_DISP_MODE_QUICK_HOLIZONTAL = 1200,     // サムネイル横レイアウト四分割
        E_STR_THUMBMENU_DISP_MODE_QUICK_VERTICAL   = 1201,     // サムネイル縦レイアウト四分割
        E_STR_THUMBMENU_DISP_FILTER                = 1202,     // サムネイルメニュー：　表示フィルタ
        /// <summary>
        /// Sorting by rating or label takes 1237 and 1238, which follow the filter-dialog range
        /// even though they belong to the menu group.
        /// </summary>
        E_STR_THUMBMENU_DISP_SORT_RATING    = 1237,       // サムネイルメニュー：　レーティングで並び替え
        E_STR_THUMBMENU_DISP_SORT_LABEL     = 1238,       // サムネイルメニュー：　ラベルで並び替え
        // --- サムネイル一覧ポップアップメニュー
        E_STR_THUMB_CONTEXT_RATING          = 1203,      // レーティング　
        E_STR_THUMB_CONTEXT_RATING_ONE      = 1204,      // レーティング　１
        E_STR_THUMB_CONTEXT_RATING_TWO      = 1205,      // レーティング　２
        E_STR_THUMB_CONTEXT_RATING_THREE    = 1206,      // レーティング　３
        E_STR_THUMB_CONTEXT_RATING_FOUR     = 1207,      // レーティング　４
        E_STR_THUMB_CONTEXT_RATING_FIVE     = 1208,      // レーティング　５
        E_STR_THUMB_CONTEXT_RATING_NONE     = 1209,      // レーティン解除　
        E_STR_THUMB_CONTEXT_LABEL           = 1210,      // ラベル　
        E_STR_THUMB_CONTEXT_LABEL_RED       = 1211,      // ラベル赤　
        E_STR_THUMB_CONTEXT_LABEL_YELLOW    = 1212,      // ラベル黄　
        E_STR_THUMB_CONTEXT_LABEL_GREEN     = 1213,      // ラベル緑　
        E_STR_THUMB_CONTEXT_LABEL_BLUE      = 1214,      // ラベル青　
        E_STR_THUMB_CONTEXT_LABEL_PURPLE    = 1215,      // ラベル紫　
        E_STR_THUMB_CONTEXT_LABEL_NONE      = 1216,      // ラベル解除　
        /// <summary>
        /// Extra quick-view zoom steps continue at 1217. The 100% step is 1239, declared last in
        /// this group.
        /// </summary>
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_6    = 1217,// クイックビューコンテキストメニュー：　四分割6％　
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_200  = 1218,// クイックビューコンテキストメニュー：　四分割200％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_300  = 1219,// クイックビューコンテキストメニュー：　四分割300％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_400  = 1220,// クイックビューコンテキストメニュー：　四分割400％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_800  = 1221,// クイックビューコンテキストメニュー：　四分割800％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_1600 = 1222,// クイックビューコンテキストメニュー：　四分割1600％
        E_STR_THUMB_QUICK_CONTEXT_ZOOM_100  = 1239,// クイックビューコンテキストメニュー：　四分割100％
        // --- サムネイル一覧表示フィルタ設定ダイアログ
        E_STR_THUMB_DISPLAY_FILTER_SETTING  = 1223,     // 表示フィルタ設定　
        E_STR_THUMB_DISPLAY_FILTER_RATING_NONE = 1224, // レーティング　なし
        E_STR_THUMB_DISPLAY_FILTER_RATING_ONE  = 1225, // レーティング　１
        E_STR_THUMB_DISPLAY_FILTER_RATING_TWO  = 1226, // レーティング　２
        E_STR_THUMB_DISPLAY_FILTER_RATING_THREE= 1227, // レーティング　３
        E_STR_THUMB_DISPLAY_FILTER_RATING_FOUR = 1228, // レーティング　４
        E_STR_THUMB_DISPLAY_FILTER_RATING_FIVE = 1229, // レーティング　５
        E_STR_THUMB_DISPLAY_FILTER_LABEL_NONE  = 1230, // ラベル　なし
        E_STR_THUMB_DISPLAY_FILTER_FILE_X3F    = 1231, // ファイル形式　x3f
        E_STR_THUMB_DISPLAY_FILTER_FILE_X3I    = 1232, // ファイル形式　x3i
        E_STR_THUMB_DISPLAY_FILTER_FILE_TIFF   = 1233, // ファイル形式　tiff
        E_STR_THUMB_DISPLAY_FILTER_FILE_JPEG   = 1234, // ファイル形式　jpeg
        E_STR_THUMB_DISPLAY_FILTER_FILE_DNG    = 1235, // ファイル形式　dng
        E_STR_THUMB_DISPLAY_FILTER_FILE_AVI    = 1236, // ファイル形式　avi

        // --- クイックビューオプションメニュー
        E_STR_THUMB_QUICK_VIEW_LEFT_RIGHT       = 1300,      // クイックビューレイアウトオプション　均等
        E_STR_THUMB_QUICK_VIEW_TOP_BOTTOM       = 1301,      // クイックビューレイアウトオプション　比率に応じて表示
        E_STR_THUMB_QUICK_VIEW_PILE_UP          = 1302,      // クイックビューレイアウトオプション　重ねる

        // --- サムネイルツールチップ
        E_STR_TOOLCHIP_SAVEIMAGEAS          = 1500,       // ツールチップ　現像保存
        E_STR_TOOLCHIP_IMAGEINFO            = 1501,       // ツールチップ　プロパティ
        E_STR_TOOLCHIP_ROTATE_RIGHT         = 1502,       // ツールチップ　回転
        E_STR_TOOLCHIP_ROTATE_LEFT          = 1503,       // ツールチップ　ツールチップ
        E_STR_TOOLCHIP_SLIDESHOW            = 1504,       // ツールチップ　スライドショー
        E_STR_TOOLCHIP_PRINT                = 1505,       // ツールチップ　印刷
        E_STR_TOOLCHIP_MARK                 = 1506,       // ツールチップ　マーク
        E_STR_TOOLCHIP_MONOCHROME_MK        = 1507,       // ツールチップ　モノクロ
        E_STR_TOOLCHIP_LOCK                 = 1508,       // ツールチップ　ロック
        E_STR_TOOLCHIP_DELETE               = 1509,       // ツールチップ　ファイル削除
        E_STR_TOOLCHIP_REVIEW               = 1510,       // ツールチップ　レビューで開く
        E_STR_TOOLCHIP_NEW_REVIEW           = 1511,       // ツールチップ　新規レビュー
        /// <summary>
        /// THUMB_SMALL and THUMB_LARGE carry comments that name the opposite sizes. Go by the
        /// identifier where the two disagree.
        /// </summary>
        E_STR_TOOLCHIP_THUMB_SMALL          = 1512,       // ツールチップ　大　アイコンサイズ変更
        E_STR_TOOLCHIP_THUMB_LARGE          = 1513,       // ツールチップ　小　アイコンサイズ変更
        E_STR_TOOLCHIP_THUMB_LIST           = 1514,       // ツールチップ　ファイル情報　アイコンサイズ変更
        E_STR_TOOLCHIP_X3F_SETTING          = 1515,       // ツールチップ　X3F詳細設定　
        E_STR_TOOLCHIP_FULLRES              = 1516,       // ツールチップ　フルレゾリューション変更　
        E_STR_TOOLCHIP_FITIN                = 1517,       // ツールチップ　フィットイン変更　
        E_STR_TOOLCHIP_LOUPE                = 1518,       // ツールチップ　ルーペ表示　
        E_STR_TOOLCHIP_DISPGUIDE            = 1519,       // ツールチップ　ルーラー表示　
        E_STR_TOOLCHIP_ADJ_PALETTE          = 1520,       // ツールチップ　調整パレット表示　
        E_STR_TOOLCHIP_THUMB_MODE_THUMB     = 1521,       // ツールチップ　サムネイルモード表示　
        E_STR_TOOLCHIP_THUMB_MODE_QUICK_HORIZONTAL = 1522,      // ツールチップ　四分割モード横レイアウト表示
        E_STR_TOOLCHIP_THUMB_MODE_QUICK_VERTICAL   = 1523,      // ツールチップ　四分割モード縦レイアウト表示
        E_STR_TOOLCHIP_REVIEW_ADJ_X3I_SETTING      = 1524,       // ツールチップ　レビューフレーム調整設定
        E_STR_TOOLCHIP_X3I_SAVE_FLAG               = 1525,       // ツールチップ　フレーム調整保存
        E_STR_TOOLCHIP_X3I_FULL_FLAG               = 1526,       // ツールチップ　フル調整表示
        E_STR_TOOLCHIP_X3I_COPY_X3F_FILE           = 1527,       // ツールチップ　X3Fファイルコピー
        E_STR_TOOLCHIP_X3I_EXPOSURE_ADJ            = 1528,       // ツールチップ　露出補正
        E_STR_TOOLCHIP_QUICK_VIEW_DOUBLE           = 1529,       // ツールチップ　四分割ダブル表示
        E_STR_TOOLCHIP_QUICK_VIEW_SYNCHRONIZE      = 1530,       // ツールチップ　四分割同期液晶表示
        E_STR_TOOLCHIP_QUICK_VIEW_ACTUAL_SIZE      = 1531,       // ツールチップ　四分割画像実サイズ表示
        E_STR_TOOLCHIP_QUICK_VIEW_SWITCH           = 1532,       // ツールチップ　四分割比較表示
        /// <summary>
        /// Tooltips from 1533 onward mirror the filter-dialog entries at 13000 and later, one for
        /// one.
        /// </summary>
        E_STR_TOOLCHIP_FILTER_SETTING       = 1533,       // ツールチップ　フィルタ表示設定
        E_STR_TOOLCHIP_FILTER_MARK          = 1534,       // ツールチップ　マーク表示
        E_STR_TOOLCHIP_FILTER_MARK_ON       = 1535,       // ツールチップ　マーク表示：表示オン
        E_STR_TOOLCHIP_FILTER_MARK_OFF      = 1536,       // ツールチップ　マーク表示：表示オフ
        E_STR_TOOLCHIP_FILTER_MONOCHROME    = 1537,       // ツールチップ　モノクロ表示
        E_STR_TOOLCHIP_FILTER_MONOCHROME_ON = 1538,       // ツールチップ　モノクロ表示：表示オン
        E_STR_TOOLCHIP_FILTER_MONOCHROME_OFF= 1539,       // ツールチップ　モノクロ表示：表示オフ
        E_STR_TOOLCHIP_FILTER_LOCK          = 1540,       // ツールチップ　ロック表示
        E_STR_TOOLCHIP_FILTER_LOCK_ON       = 1541,       // ツールチップ　ロック表示：表示オン
        E_STR_TOOLCHIP_FILTER_LOCK_OFF      = 1542,       // ツールチップ　ロック表示：表示オフ
        E_STR_TOOLCHIP_FILTER_RATING        = 1543,       // ツールチップ　レーティング表示
        E_STR_TOOLCHIP_FILTER_RATING_NONE   = 1544,       // ツールチップ　レーティング表示：表示なし
        E_STR_TOOLCHIP_FILTER_RATING_ONE    = 1545,       // ツールチップ　レーティング表示：レーティング１
        E_STR_TOOLCHIP_FILTER_RATING_TWO    = 1546,       // ツールチップ　レーティング表示：レーティング２
        E_STR_TOOLCHIP_FILTER_RATING_THREE  = 1547,       // ツールチップ　レーティング表示：レーティング３
        E_STR_TOOLCHIP_FILTER_RATING_FOUR   = 1548,       // ツールチップ　レーティング表示：レーティング４
        E_STR_TOOLCHIP_FILTER_RATING_FIVE   = 1549,       // ツールチップ　レーティング表示：レーティング５
        E_STR_TOOLCHIP_FILTER_LABEL         = 1550,       // ツールチップ　ラベル表示
        E_STR_TOOLCHIP_FILTER_LABEL_NONE    = 1551,       // ツールチップ　ラベル表示：　表示なし
        E_STR_TOOLCHIP_FILTER_LABEL_RED     = 1552,       // ツールチップ　ラベル表示：　ラベル赤
        E_STR_TOOLCHIP_FILTER_LABEL_YELLOW  = 1553,       // ツールチップ　ラベル表示：　ラベル黄
        E_STR_TOOLCHIP_FILTER_LABEL_GREEN   = 1554,       // ツールチップ　ラベル表示：　ラベル緑
        E_STR_TOOLCHIP_FILTER_LABEL_BLUE    = 1555,       // ツールチップ　ラベル表示：　ラベル青
        E_STR_TOOLCHIP_FILTER_LABEL_PURPLE  = 1556,       // ツールチップ　ラベル表示：　ラベル紫
        E_STR_TOOLCHIP_FILTER_FILE          = 1557,       // ツールチップ　ファイル形式表示
        E_STR_TOOLCHIP_FILTER_FILE_X3F      = 1558,       // ツールチップ　ファイル形式表示：X3F
        E_STR_TOOLCHIP_FILTER_FILE_X3I      = 1559,       // ツールチップ　ファイル形式表示：X3I
        E_STR_TOOLCHIP_FILTER_FILE_TIFF     = 1560,       // ツールチップ　ファイル形式表示：Tiff
        E_STR_TOOLCHIP_FILTER_FILE_JPEG     = 1561,       // ツールチップ　ファイル形式表示：Jpeg
        E_STR_TOOLCHIP_FILTER_FILE_DNG      = 1562,       // ツールチップ　ファイル形式表示：DNG
        E_STR_TOOLCHIP_FILTER_FILE_AVI      = 1563,       // ツールチップ　ファイル形式表示：AVI
        E_STR_TOOLCHIP_FILTER_ALL           = 1564,       // ツールチップ　すべての表示
        
        // --- レビュー画面
        E_STR_REVIEW_TITLE                  = 2000,           // レビューウィンドウタイトル
        E_STR_REVIEW_IMG_INDEX              = 2001,           // ステータスバー　画像番号表示部
        E_STR_REVIEW_ZOOM_RATIO             = 2002,           // ステータスバー　表示倍率表示部
        E_STR_REVIEW_LOUPE_RATIO            = 2003,           // ステータスバー　ルーペ倍率表示部
        E_STR_REVIEW_IMG_INFO               = 2004,           // ステータスバー　画像情報表示部
        E_STR_REVIEW_IMPORT_TITLE           = 2005,           // インポートダイアログタイトル
        E_STR_REVIEW_IMPORT_ALL             = 2006,           // インポートフィルタ　すべて
        E_STR_REVIEW_IMPORT_XML             = 2007,           // `インポートフィルタ XMLファイル
        E_STR_REVIEW_EMPORT_TITLE           = 2008,           // エクスポートダイアログタイトル
        // --- レビューメニュー
        E_STR_REVMENU_FILE                  = 2100,       // レビューメニュー　ファイル
        E_STR_REVMENU_EDIT                  = 2101,       // レビューメニュー　編集
        E_STR_REVMENU_DISP                  = 2102,       // レビューメニュー　表示
        E_STR_REVMENU_ADJUST                = 2103,       // レビューメニュー　調整
        E_STR_REVMENU_HELP                  = 2104,       // レビューメニュー　ヘルプ
        E_STR_REVMENU_FILE_OPEN_NEW         = 2105,       // レビューメニュー　新規レビュー起動
        E_STR_REVMENU_FILE_SAVE             = 2106,       // レビューメニュー　現像保存
        E_STR_REVMENU_FILE_INFO             = 2107,       // レビューメニュー　プロパティ
        E_STR_REVMENU_FILE_IMPORT           = 2108,       // レビューメニュー　設定の読み込み
        E_STR_REVMENU_FILE_EXPORT           = 2109,       // レビューメニュー　設定の書くこみ
        E_STR_REVMENU_FILE_PRINTER_SETTING  = 2110,       // レビューメニュー　プリンタ設定
        E_STR_REVMENU_FILE_PRINT            = 2111,       // レビューメニュー　印刷
        E_STR_REVMENU_FILE_CLOSE            = 2112,       // レビューメニュー　レビュー終了
        E_STR_REVMENU_FILE_APP_EXIT         = 2113,       // レビューメニュー　アプリケーション終了
        E_STR_REVMENU_EDIT_ROTATE_CW        = 2114,       // レビューメニュー　右回転
        E_STR_REVMENU_EDIT_ROTATE_CCW       = 2115,       // レビューメニュー　左回転
        E_STR_REVMENU_EDIT_MARK             = 2116,       // レビューメニュー　マーク
        /// <summary>
        /// Unmark is 2141, not the value after mark (2116), so mark and unmark are not adjacent
        /// numbers.
        /// </summary>
        E_STR_REVMENU_EDIT_UNMARK           = 2141,       // レビューメニュー　マーク解除
        E_STR_REVMENU_EDIT_LOCK             = 2117,       // レビューメニュー　ロック
        E_STR_REVMENU_EDIT_UNLOCK           = 2142,       // レビューメニュー　ロック解除
        E_STR_REVMENU_EDIT_DELETE           = 2118,       // レビューメニュー　削除
        E_STR_REVMENU_EDIT_X3F_TO_G1        = 2119,       // レビューメニュー　モノクローム
        E_STR_REVMENU_DISP_PREV_IMG         = 2120,       // レビューメニュー　前の画像に切り替え
        E_STR_REVMENU_DISP_NEXT_IMG         = 2121,       // レビューメニュー　次の画像に切り替え
        E_STR_REVMENU_DISP_LOUPE_ON         = 2122,       // レビューメニュー　ルーペ表示オン
        E_STR_REVMENU_DISP_LOUPE_OFF        = 2123,       // レビューメニュー　ルーペ表示オフ
        E_STR_REVMENU_DISP_RULER_ON         = 2124,       // レビューメニュー　ルーラー表示オン
        E_STR_REVMENU_DISP_LOUPE_SMALL      = 2125,       // レビューメニュー　ルーペ 小
        E_STR_REVMENU_DISP_LOUPE_MID        = 2126,       // レビューメニュー　ルーペ 中
        E_STR_REVMENU_DISP_LOUPE_LARGE      = 2127,       // レビューメニュー　ルーペ 大
        E_STR_REVMENU_DISP_RULER_OFF        = 2128,       // レビューメニュー　ルーラー表示オフ
        E_STR_REVMENU_ADJUST_X3F_G1         = 2129,       // レビューメニュー　X3F調整　Normal
        E_STR_REVMENU_ADJUST_AUTO           = 2130,       // レビューメニュー　撮影情報取得（X3F用）
        E_STR_REVMENU_ADJUST_CUSTOM         = 2131,       // レビューメニュー　カスタマイズ (X3F用)
        E_STR_REVMENU_ADJUST_WARN_ON        = 2132,       // レビューメニュー　白飛び・黒つぶれ警告(X3F用)
        E_STR_REVMENU_ADJUST_WARN_OFF       = 2133,       // レビューメニュー　白飛び・黒つぶれ警告をしない(X3F用)
        E_STR_REVMENU_ADJUST_ADJPAL_ON      = 2134,       // レビューメニュー　調整パレット表示
        E_STR_REVMENU_ADJUST_ADJPAL_OFF     = 2135,       // レビューメニュー　調整パレットを閉じる
        E_STR_REVMENU_ADJUST_DGUIDE_ON      = 2136,       // レビューメニュー　定規表示
        E_STR_REVMENU_ADJUST_DGUIDE_OFF     = 2137,       // レビューメニュー　定規を閉じる
        E_STR_REVMENU_HELP_HELP             = 2138,       // レビューメニュー　DORTANEX Photo Proの使い方
        E_STR_REVMENU_HELP_ABOUT            = 2139,       // レビューメニュー　バージョン情報
        E_STR_REVMENU_HELP_WWNETWORK        = 2140,       // レビューメニュー　世界中のふうさんとつながる
        /// <summary>
        /// 2146 to 2149 are not assigned.
        /// </summary>
        E_STR_REVMENU_ADJUST_FILE           = 2143,       // レビューメニュー　調整ファイルを使用
        E_STR_REVMENU_HELP_SPPUPDATE        = 2162,       // レビューメニュー　DORTANEX Photo Proの更新
        E_STR_REVMENU_EDIT_UNDO             = 2144,       // 元に戻す
        E_STR_REVMENU_EDIT_REDO             = 2145,       // やり直し
        E_STR_REVMENU_EDIT_X3F_TO_G2        = 2150,       // レビューメニュー　アドバンス
        E_STR_REVMENU_EDIT_X3F_TO_G3        = 2151,       // レビューメニュー　エクスパート
        E_STR_REVMENU_ADJUST_X3F_G2         = 2152,       // レビューメニュー　X3F調整　A
        E_STR_REVMENU_ADJUST_X3F_G3         = 2153,       // レビューメニュー　X3F調整　E
        E_STR_REVMENU_EDIT_X3F              = 2154,       // レビューメニュー　X3F編集
        E_STR_REVMENU_ADJUST_X3F            = 2155,       // レビューメニュー　X3F調整
        E_STR_REVMENU_EDIT_X3I_TO_G1        = 2156,       // レビューメニュー　X3I編集　G1
        E_STR_REVMENU_EDIT_X3I_TO_G2        = 2157,       // レビューメニュー　X3I編集　G2
        E_STR_REVMENU_EDIT_X3I_TO_G3        = 2158,       // レビューメニュー　X3I編集　G3
        E_STR_REVMENU_ADJUST_X3I_G1         = 2159,       // レビューメニュー　X3I調整　G1
        E_STR_REVMENU_ADJUST_X3I_G2         = 2160,       // レビューメニュー　X3I調整　G2
        E_STR_REVMENU_ADJUST_X3I_G3         = 2161,       // レビューメニュー　X3I調整　G3
        /// <summary>
        /// The JPEG and TIFF adjust items are 2177 and 2178, above the rating and label run
        /// declared below them.
        /// </summary>
        E_STR_REVMENU_ADJUST_JPEG           = 2177,       // レビューメニュー　Jpeg調整　
        E_STR_REVMENU_ADJUST_TIFF           = 2178,       // レビューメニュー　Tiff調整　
        /// <summary>
        /// Review rating and label ids are 2163 to 2176 without a gap.
        /// </summary>
        E_STR_REVMENU_EDIT_RATING           = 2163,      // レーティング
        E_STR_REVMENU_EDIT_RATING_ONE       = 2164,      // レーティング１
        E_STR_REVMENU_EDIT_RATING_TWO       = 2165,      // レーティング２
        E_STR_REVMENU_EDIT_RATING_THREE     = 2166,      // レーティング３
        E_STR_REVMENU_EDIT_RATING_FOUR      = 2167,      // レーティング４
        E_STR_REVMENU_EDIT_RATING_FIVE      = 2168,      // レーティング５
        E_STR_REVMENU_EDIT_RATING_NONE      = 2169,      // レーティング解除
        E_STR_REVMENU_EDIT_LABEL            = 2170,      // ラベル
        E_STR_REVMENU_EDIT_LABEL_RED        = 2171,      // ラベル赤
        E_STR_REVMENU_EDIT_LABEL_YELLOW     = 2172,      // ラベル黄
        E_STR_REVMENU_EDIT_LABEL_GREEN      = 2173,      // ラベル緑
        E_STR_REVMENU_EDIT_LABEL_BLUE       = 2174,      // ラベル青
        E_STR_REVMENU_EDIT_LABEL_PURPLE     = 2175,      // ラベル紫
        E_STR_REVMENU_EDIT_LABEL_NONE       = 2176,      // ラベル解除
        // --- レビューポップアップメニュー
        E_STR_REVIEW_CONTEXT_OPEN_NEW       = 2200,       // レビューポップアップメニュー　新規レビュー起動
        E_STR_REVIEW_CONTEXT_SAVE           = 2201,       // レビューポップアップメニュー　現像保存
        E_STR_REVIEW_CONTEXT_LOUPE_ON       = 2202,       // レビューポップアップメニュー　ルーペ表示オン
        E_STR_REVIEW_CONTEXT_LOUPE_OFF      = 2203,       // レビューポップアップメニュー　ルーペ表示オフ
        E_STR_REVIEW_CONTEXT_LOUPE_SIZE             = 2204,       // レビューポップアップメニュー　ルーペサイズ
        E_STR_REVIEW_CONTEXT_LOUPE_SMALL            = 2205,       // レビューポップアップメニュー　ルーペサイズ：　小
        E_STR_REVIEW_CONTEXT_LOUPE_MID              = 2206,       // レビューポップアップメニュー　ルーペサイズ：　中
        E_STR_REVIEW_CONTEXT_LOUPE_LARGE            = 2207,       // レビューポップアップメニュー　ルーペサイズ：　大
        E_STR_REVIEW_CONTEXT_ZOOM_SAMESIZE  = 2208,       // レビューポップアップメニュー　実寸表示
        E_STR_REVIEW_CONTEXT_ZOOM_FIT       = 2209,       // レビューポップアップメニュー　画面フィット
        E_STR_REVIEW_CONTEXT_PRINT          = 2210,       // レビューポップアップメニュー　印刷
        E_STR_REVIEW_CONTEXT_ZOOM_25        = 2211,       // レビューポップアップメニュー　25%
        E_STR_REVIEW_CONTEXT_ZOOM_50        = 2212,       // レビューポップアップメニュー　50%
        E_STR_REVIEW_CONTEXT_ZOOM_100       = 2213,       // レビューポップアップメニュー　100%
        E_STR_REVIEW_CONTEXT_ZOOM_200       = 2214,       // レビューポップアップメニュー　200%
        E_STR_REVIEW_CONTEXT_ZOOM_400       = 2215,       // レビューポップアップメニュー　400%

        // --- Infoダイアログ
        E_STR_INFO_TITLE                    = 3000,   // Infoダイアログ　タイトル
        E_STR_INFO_COPY_CLIPBOARD           = 3001,   // Infoダイアログ　クリップボードにコピー
        E_STR_INFO_CLOSE                    = 3002,   // Infoダイアログ　閉じる
        E_STR_INFO_IMAGE_NOT_SELECT         = 3003,
        E_STR_INFO_FORMAT                   = 3004,
        E_STR_INFO_FORMAT_VAL               = 3005,
        /// <summary>
        /// The _VAL entries sit right after their caption entries. Each caption and value pair is
        /// two ids.
        /// </summary>
        E_STR_INFO_PICT_SIZE                = 3006,
        E_STR_INFO_PICT_SIZE_VAL            = 3007,
        E_STR_INFO_FILE_SIZE                = 3008,
        E_STR_INFO_FILE_SIZE_VAL            = 3009,
        E_STR_INFO_FILE_LOC                 = 3010,
        E_STR_INFO_FILE_LOC_VAL             = 3011,
        E_STR_INFO_LIST_FONT                = 3012,
        E_STR_INFO_IMAGE_MULTI_SELECT       = 3013,
        /// <summary>
        /// Exposure mode names appear here again at 3014 to 3018, separate from 118 to 121, so the
        /// info dialog can word them differently.
        /// </summary>
        E_STR_INFO_EXPOSUREMODE_P           = 3014,
        E_STR_INFO_EXPOSUREMODE_A           = 3015,
        E_STR_INFO_EXPOSUREMODE_S           = 3016,
        E_STR_INFO_EXPOSUREMODE_M           = 3017,
        E_STR_INFO_EXPOSUREMODE_O           = 3018,
        E_STR_INFO_FLASH_ON                 = 3019,
        E_STR_INFO_FLASH_OFF                = 3020,
        E_STR_INFO_FLASH_REDEYE             = 3021,
        E_STR_INFO_SHUTTERSPEED_BULB        = 3022,
        E_STR_INFO_SHUTTERSPEED_SECONDS     = 3023,
        E_STR_INFO_FSTOP_PREFIX             = 3024,
        E_STR_INFO_METERINGMODE_8           = 3025,
        E_STR_INFO_METERINGMODE_A           = 3026,
        E_STR_INFO_METERINGMODE_C           = 3027,
        E_STR_INFO_METERINGMODE_S           = 3028,
        E_STR_INFO_FOCUSSETTING_AFS         = 3029,
        E_STR_INFO_FOCUSSETTING_AFC         = 3030,
        E_STR_INFO_FOCUSSETTING_MF          = 3031,
        E_STR_INFO_RESOLUTION_SHI           = 3032,
        E_STR_INFO_RESOLUTION_HI            = 3033,
        E_STR_INFO_RESOLUTION_MED           = 3034,
        E_STR_INFO_RESOLUTION_LOW           = 3035,
        E_STR_INFO_RESOLUTION_WID           = 3036,
        E_STR_INFO_SHOOTINGMODE_SIN         = 3037,
        E_STR_INFO_SHOOTINGMODE_MUL         = 3038,
        E_STR_INFO_SHOOTINGMODE_2S          = 3039,
        E_STR_INFO_SHOOTINGMODE_10S         = 3040,
        E_STR_INFO_SHOOTINGMODE_UP          = 3041,
        E_STR_INFO_SHOOTDATE                = 3042,
        E_STR_INFO_EXPOSUREMODE             = 3043,
        E_STR_INFO_EXPOCOMP                 = 3044,
        E_STR_INFO_ISO                      = 3045,
        E_STR_INFO_WB                       = 3046,
        E_STR_INFO_COLORMODE                = 3047,
        E_STR_INFO_FLASH                    = 3048,
        E_STR_INFO_SHUTTERSPEED             = 3049,
        E_STR_INFO_FSTOP                    = 3050,
        E_STR_INFO_METERING                 = 3051,
        E_STR_INFO_FOCUSSETTING             = 3052,
        E_STR_INFO_FOCULLENGTH              = 3053,
        E_STR_INFO_RESOLUTION               = 3054,
        E_STR_INFO_SHOOTINGMODE             = 3055,
        E_STR_INFO_CAMERAMODEL              = 3056,
        E_STR_INFO_FWV                      = 3057,
        E_STR_INFO_IUI                      = 3058,
        E_STR_INFO_X3FSETTING               = 3059,
        E_STR_INFO_MODIFIEDDATE             = 3060,
        E_STR_INFO_EXPOSURE                 = 3061,
        E_STR_INFO_SHADOW                   = 3062,
        E_STR_INFO_SATURATION               = 3063,
        E_STR_INFO_X3FFILLLIGHT             = 3064,
        E_STR_INFO_NR_CHROMA                = 3065,
        E_STR_INFO_COLORSPACE               = 3066,
        E_STR_INFO_ADJSETTING               = 3067,
        E_STR_INFO_CONTRAST                 = 3068,
        E_STR_INFO_HILIGHT                  = 3069,
        E_STR_INFO_SHARPNESS                = 3070,
        E_STR_INFO_COLORSETTING             = 3071,
        E_STR_INFO_NR_LUMA                  = 3072,
        E_STR_INFO_QLTY                     = 3073,
        E_STR_INFO_UNKNOWN                  = 3074,
        E_STR_INFO_FILENAME                 = 3075,
        E_STR_INFO_ADJSETTING_X3F           = 3076,
        E_STR_INFO_ADJSETTING_AUTO          = 3077,
        E_STR_INFO_ADJSETTING_CUSTOM        = 3078,
        E_STR_INFO_COLMODE_NORMAL           = 3079,
        E_STR_INFO_COLMODE_SEPIA            = 3080,
        E_STR_INFO_COLMODE_MONO             = 3081,
        E_STR_INFO_NR_UNAVAILABLE           = 3082,
        E_STR_INFO_CMX                      = 3083,
        E_STR_INFO_FLMGRN_SIZE              = 3084,
        E_STR_INFO_FLMGRN_ROUGHNESS         = 3085,
        E_STR_INFO_HIGHLIGHT_CORR           = 3086,
        E_STR_INFO_NR_BANDING               = 3087,
        E_STR_INFO_CAC_TITLE                = 3088,
        E_STR_INFO_CAC_PROFILE              = 3089,
        E_STR_INFO_CAC_MANUAL               = 3090,
        E_STR_INFO_FRINGE_GREEN_TITLE       = 3091,
        E_STR_INFO_FRINGE_MAGENTA_TITLE     = 3092,
        E_STR_INFO_FRINGE_HUE               = 3093,
        E_STR_INFO_FRINGE_WIDTH             = 3094,
        E_STR_INFO_FRINGE_AMOUNT            = 3095,
        E_STR_INFO_TONING                   = 3096,
        E_STR_INFO_SHADEEFF_TITLE           = 3097,
        E_STR_INFO_SHADEEFF_AREA            = 3098,
        E_STR_INFO_SHADEEFF_AMOUNT          = 3099,
        E_STR_INFO_FLMGRN_TITLE             = 3100,
        E_STR_INFO_LENSMODEL                = 3101,
        E_STR_INFO_HIGHLIGHT_PIXEL          = 3102,
        E_STR_INFO_FOCALLENGTH_SCALE        = 3103,
        E_STR_INFO_FOCALLENGTH_EQUIV35MM    = 3104,
        E_STR_INFO_NOISE_REDUCTION          = 3105,
        /// <summary>
        /// ARTIO is spelled this way in the identifier, and references must match it exactly.
        /// </summary>
        E_STR_INFO_ASPECT_ARTIO             = 3106,
        E_STR_INFO_PHOTOGRAPHER             = 3107,
        E_STR_INFO_COPYRIGHT                = 3108,
        E_STR_INFO_NR_RESIDUAL              = 3109,
        E_STR_INFO_BRACKET_AMOUNT           = 3110,
        E_STR_INFO_BRACKET_RANGE            = 3111,
        E_STR_INFO_SHOOTINGMODE_INT         = 3112,
        E_STR_INFO_GHOST                    = 3113,
        E_STR_INFO_TONE_CURVE_TITLE         = 3114,
        E_STR_INFO_TONE_CURVE_RANGE         = 3115,
        E_STR_INFO_TONE_CURVE_SHADOW        = 3116,
        E_STR_INFO_TONE_CURVE_DARK          = 3117,
        E_STR_INFO_TONE_CURVE_LIGHT         = 3118,
        E_STR_INFO_TONE_CURVE_HIGHLIGHT     = 3119,
        E_STR_INFO_TONE_CURVE_CURVE         = 3120,
        E_STR_INFO_DIST_TITLE               = 3121,
        E_STR_INFO_DIST_PROFILE             = 3122,
        E_STR_INFO_CAC_BALANCE              = 3123,
        E_STR_INFO_DIFFRACTION              = 3124,
        E_STR_INFO_VIGNET_TITLE             = 3125,
        E_STR_INFO_VIGNET_PROFILE           = 3126,
        E_STR_INFO_VIGNET_AREA              = 3127,
        E_STR_INFO_VIGNET_AMOUNT            = 3128,
        E_STR_INFO_COLOR_SHADING            = 3129,
        E_STR_INFO_COLOR_SHADING_RED        = 3130,
        E_STR_INFO_COLOR_SHADING_BLUE       = 3131,
        E_STR_INFO_CAC_MANUAL_RED           = 3132,
        E_STR_INFO_CAC_MANUAL_BLUE          = 3133,
        E_STR_INFO_CAC_MANUAL_TITLE         = 3134,
        E_STR_INFO_MAGNIFICATION            = 3135,
        /// <summary>
        /// The HDR gain-map caption and its off/on values are 3136 to 3138, the last info ids.
        /// </summary>
        E_STR_INFO_HDR_GAINMAP              = 3136,
        E_STR_INFO_HDR_GAINMAP_OFF          = 3137,
        E_STR_INFO_HDR_GAINMAP_ON           = 3138,
        
        // --- 調整パレット
        E_STR_ADJ_TAB_COLOR                         = 4001, // 調整タブ Color
        E_STR_ADJ_TAB_BW                            = 4002, // 調整タブ Black and White
        /// <summary>
        /// The settings panel uses 4030 to 4033.
        /// </summary>
        E_STR_ADJ_SETTING_TITLE                     = 4030, // 設定 タイトル
        E_STR_ADJ_SETTING_CMB_CONTENT               = 4031, // 設定 コンボボックスリスト
        E_STR_ADJ_SETTING_SAVE_PARAM                = 4032, // 設定 名前を付けて保存
        E_STR_ADJ_SETTING_DEL_PARAM                 = 4033, // 設定 調整削除
        /// <summary>
        /// The adjust panel uses 4060 to 4069. CONTRUST is the spelling as declared.
        /// </summary>
        E_STR_ADJ_ADJUST_TITLE                      = 4060, // 調整 タイトル 
        E_STR_ADJ_ADJUST_EXPOSURE                   = 4061, // 調整 露出補正
        E_STR_ADJ_ADJUST_CONTRUST                   = 4062, // 調整 コントラスト
        E_STR_ADJ_ADJUST_SHADOW                     = 4063, // 調整 シャドー
        E_STR_ADJ_ADJUST_HILIGHT                    = 4064, // 調整 ハイライト
        E_STR_ADJ_ADJUST_SATURATION                 = 4065, // 調整 彩度
        E_STR_ADJ_ADJUST_SHARPNESS                  = 4066, // 調整 シャープネス
        E_STR_ADJ_ADJUST_X3FFILLLIGHT               = 4067, // 調整 ヴェリアブル&フィル
        E_STR_ADJ_ADJUST_RESET                      = 4068, // 調整 リセット
        E_STR_ADJ_ADJUST_HLP_SWITCH                 = 4069, // 調整 ヒストグラム画面切り替えボタン
        /// <summary>
        /// The highlight-control panel uses 4100 to 4102.
        /// </summary>
        E_STR_ADJ_HLC_TITLE                         = 4100,  // ハイライトをコントロール タイトル
        E_STR_ADJ_HLC_NEUTRALIZE                    = 4101, // ハイライトを抑える ボタンはのちほどLocal対応する
        E_STR_ADJ_HLC_RESTORE                       = 4102,  // 元にもどす
        
        /// <summary>
        /// White balance uses 4130 to 4132.
        /// </summary>
        E_STR_ADJ_WB_TITLE                          = 4130, // ホワイトバランス タイトル
        E_STR_ADJ_WB_CMB_CONTENT                    = 4131, // ホワイトバランス コンボ内容
        E_STR_ADJ_WB_KELVIN_LABEL                   = 4132, // ホワイトバランス ケルビン表示用ラベル
        
        /// <summary>
        /// Colour mode uses 4160 and 4161.
        /// </summary>
        E_STR_ADJ_COLMODE_TITLE                     = 4160, // 彩度モード タイトル
        E_STR_ADJ_COLMODE_CONTENT                   = 4161, // 彩度モード コンボの内容
        
        /// <summary>
        /// Colour balance uses 4200 to 4207.
        /// </summary>
        E_STR_ADJ_CB_TITLE                          = 4200, // カラーバランス タイトル
        E_STR_ADJ_CB_RESET                          = 4201, // カラーバランス リセット
        E_STR_ADJ_CB_VALUETEXT                      = 4202, // カラーバランス 値測定用
        E_STR_ADJ_CB_LABEL_BLUE                     = 4203, // カラーバランス 青ラベル
        E_STR_ADJ_CB_LABEL_AMBER                    = 4204, // カラーバランス 琥珀色ラベル
        E_STR_ADJ_CB_LABEL_GREEN                    = 4205, // カラーバランス 緑ラベル
        E_STR_ADJ_CB_LABEL_MAGENTA                  = 4206, // カラーバランス マゼンタ
        E_STR_ADJ_CB_LABEL_CMY                      = 4207, // カラーバランス C M Y
        
        /// <summary>
        /// Noise reduction, detail and ghost share 4230 to 4238 in one unbroken run.
        /// </summary>
        E_STR_ADJ_NR_TITLE                          = 4230, // ノイズリダクション タイトル
        E_STR_ADJ_NR_CHROMA                         = 4231, // ノイズリダクション Chroma
        E_STR_ADJ_NR_LUMA                           = 4232, // ノイズリダクション Luma
        E_STR_ADJ_NR_PTRN                           = 4233, // ノイズリダクション：パターン除去
        E_STR_ADJ_DETAIL_TITLE                      = 4234, // ディテール タイトル 
        E_STR_ADJ_DETAIL_SMOOTH                     = 4235, // ディテール：スムース 
        E_STR_ADJ_DETAIL_CRISPY                     = 4236, // ディテール：クリスピー
        E_STR_ADJ_GHOST_TITLE                       = 4237, // ゴースト：　タイトル
        E_STR_ADJ_GHOST_ENABLE                      = 4238, // ゴースト：　有効
        
        /// <summary>
        /// Chromatic aberration uses 4260 to 4264. Its balance entry is at 4650, far away in the
        /// tone-curve area.
        /// </summary>
        E_STR_ADJ_CA_TITLE                          = 4260, // 色収差 タイトル
        E_STR_ADJ_CA_PROFILE                        = 4261,  // 色収差： プロファイル
        E_STR_ADJ_CA_MANUAL                         = 4262,  // 色収差： マニュアル
        E_STR_ADJ_CA_RED_CHANNEL_TITLE              = 4263,    // 色収差：Redチャンネルのスピンコントロールタイトル
        E_STR_ADJ_CA_BLUE_CHANNEL_TITLE             = 4264,   // 色収差：Blueチャンネルのスピンコントロールタイトル
        /// <summary>
        /// Fringe colour uses 4300 to 4309.
        /// </summary>
        E_STR_ADJ_FC_TITLE                          = 4300, // Fringe Color タイトル
        E_STR_ADJ_FC_GREEN                          = 4301, // Fringe Color グリーンフリンジウィジェットグループタイトル
        E_STR_ADJ_FC_GRN_HUE                        = 4302, // Fringe Color グリーンフリンジ色相
        E_STR_ADJ_FC_GRN_WIDTH                      = 4303, // Fringe Color グリーンフリンジ幅
        E_STR_ADJ_FC_GRN_AMOUNT                     = 4304, // Fringe Color グリーンフリンジ量
        E_STR_ADJ_FC_MAGENTA                        = 4305, // Fringe Color マゼンタフリンジウィジェットグループタイトル
        E_STR_ADJ_FC_MGN_HUE                        = 4306, // Fringe Color マゼンタフリンジ色相
        E_STR_ADJ_FC_MGN_WIDTH                      = 4307, // Fringe Color マゼンタフリンジ幅
        E_STR_ADJ_FC_MGN_AMOUNT                     = 4308, // Fringe Color マゼンタフリンジ量
        E_STR_ADJ_FC_RESET                          = 4309, // Fringe Color リセットボタン
        
        /// <summary>
        /// CMX uses 4500 to 4502.
        /// </summary>
        E_STR_ADJ_CMX_TITLE                         = 4500,  // CMX グループタイトル
        E_STR_ADJ_CMX_RESET                         = 4501,  // CMX リセットボタン
        E_STR_ADJ_CMX_VALUETEXT                     = 4502,  // CMX　値テキスト
        
        E_STR_ADJ_TONING_TITLE                      = 4530,  // トーニング グループタイトル
        /// <summary>
        /// The toning preset names use 4531 to 4542. TORNING and TORNIGN are both spellings in use
        /// and are not interchangeable.
        /// </summary>
        E_STR_ADJ_TORNING_PRESET_CONTENT            = 4531,      // トーニング　プリセット名 (すべて)
        E_STR_ADJ_TORNING_PRESET_RED                = 4532,      // トーニング　プリセット名 レッド
        E_STR_ADJ_TORNIGN_PRESET_WARM               = 4533,      // トーニング　プリセット名　ウォーム
        E_STR_ADJ_TORNING_PRESET_SEPIA              = 4534,      // トーニング　プリセット名　セピア
        E_STR_ADJ_TORNING_PRESET_GREEN              = 4535,      // トーニング　プリセット名　グリーン
        E_STR_ADJ_TORNING_PRESET_BG                 = 4536,      // トーニング　プリセット名　ブルーグリーン
        E_STR_ADJ_TORNING_PRESET_BLUE               = 4537,      // トーニング　プリセット名　ブルー
        E_STR_ADJ_TORNIGN_PRESET_COOL               = 4538,      // トーニング　プリセット名　クール
        E_STR_ADJ_TORNING_PRESET_BP                 = 4539,      // トーニング　プリセット名　ブルーパープル
        E_STR_ADJ_TORNING_PRESET_PURPLE             = 4540,      // トーニング　プリセット名　パープル
        E_STR_ADJ_TORNING_PRESET_BW                 = 4541,      // トーニング　プリセット名　モノクロ
        E_STR_ADJ_TORNING_PRESET_CSTM               = 4542,      // トーニング　プリセット名　カスタム
        /// <summary>
        /// 4543 to 4547 are unassigned. The base-colour entries are 4548 and 4549.
        /// </summary>
        E_STR_ADJ_BASECOL_VALUETEXT                 = 4548,      // トーニング　ベースカラー　表示用文字列
        E_STR_ADJ_BASECOL_RESET                     = 4549,      // トーニング　ベースカラー　リセットボタン
        
        /// <summary>
        /// Shading effect uses 4560 to 4563, and film grain uses 4600 to 4603.
        /// </summary>
        E_STR_ADJ_SHADEFF_TITLE                     = 4560,  // シェーディング効果 グループタイトル
        E_STR_ADJ_SHADEFF_SWITCH                    = 4561,      // シェーディング効果　スイッチ
        E_STR_ADJ_SHADEFF_AREA                      = 4562,      // シェーディング効果　領域
        E_STR_ADJ_SHADEFF_AMOUNT                    = 4563,      // シェーディング効果　量
        E_STR_ADJ_FLMGRN_TITLE                      = 4600,  // フィルムグレイン
        E_STR_ADJ_FLMGRN_ON                         = 4601,      // フィルムグレイン オン／オフ
        E_STR_ADJ_FLMGRN_SIZE                       = 4602,      // フィルムグレイン サイズ
        E_STR_ADJ_FLMGRN_ROUGHNESS                  = 4603,      // フィルムグレイン ラフネス
        /// <summary>
        /// Tone curve and the lens corrections after it run from 4630 to 4660. 4639 is unassigned.
        /// </summary>
        E_STR_ADJ_TONE_CURVE_TITLE                  = 4630,  // トーンカーブ タイトル
        E_STR_ADJ_TONE_CURVE_EXPOSURE               = 4631,  // トーンカーブ 適正露出
        E_STR_ADJ_TONE_CURVE_CONTRUST               = 4632,  // トーンカーブ コントラスト
        E_STR_ADJ_TONE_CURVE_SHADOW                 = 4633,  // トーンカーブ シャドー
        E_STR_ADJ_TONE_CURVE_HILIGHT                = 4634,  // トーンカーブ ハイライト
        E_STR_ADJ_TONE_CURVE_RESET                  = 4635,  // トーンカーブ リセット
        E_STR_ADJ_TONE_CURVE_LEVEL                  = 4636,      // レベルハンドル
        E_STR_ADJ_TONE_CURVE_LINEAR                 = 4637,      // リニアトーン
        E_STR_ADJ_TONE_CURVE_INCAMERA               = 4638,      // 真に露出プリセット　プリセット名
        E_STR_ADJ_TONE_CURVE_ASSHOT                 = 4640,      // カメラ設定
        E_STR_ADJ_TONE_CURVE_HIGHKEY                = 4641,      // ハイキー
        E_STR_ADJ_TONE_CURVE_LOWKEY                 = 4642,      // ローキー
        E_STR_ADJ_TONE_CURVE_HIGHCONTRAST           = 4643,      // ハイコントラスト
        E_STR_ADJ_TONE_CURVE_LOWCONTRAST            = 4644,      // ローコントラスト
        E_STR_ADJ_TONE_CURVE_S_SHAPE                = 4645,      // Sトーン
        E_STR_ADJ_TONE_CURVE_REVS_SHAPE             = 4646,      // 逆Sトーン
        E_STR_ADJ_TONE_CURVE_CUSTOM                 = 4647,      // カスタムトーン
        /// <summary>
        /// Distortion, CA balance, diffraction, vignetting and colour shading continue the
        /// tone-curve run without a gap, 4648 to 4660.
        /// </summary>
        E_STR_ADJ_DISTORTION_TITLE                  = 4648, // 歪曲 タイトル
        E_STR_ADJ_DISTORTION_PROFILE                = 4649,      // 歪曲 プロファイル
        E_STR_ADJ_CA_BALANCE                        = 4650, //  色収差 バランス
        E_STR_ADJ_DC_TITLE                          = 4651,  // 回折 タイトル
        E_STR_ADJ_DC_ON                             = 4652,      // 回折 オン／オフ
        E_STR_ADJ_VC_TITLE                          = 4653,  // 周辺画像劣化補正　タイトル
        E_STR_ADJ_VC_PROFILE                        = 4654,      // 周辺画像劣化補正　プロファイル
        E_STR_ADJ_VC_RADIUS                         = 4655,      // 周辺画像劣化補正　領域　半径
        E_STR_ADJ_VC_AMOUNT                         = 4656,      // 周辺画像劣化補正　領域　量
        E_STR_ADJ_COLOR_SHADING_TITLE               = 4657,  // 色シェーディング タイトル
        E_STR_ADJ_COLOR_SHADING_ON                  = 4658,      // 色シェーディング オン／オフ
        E_STR_ADJ_COLOR_SHADING_RED                 = 4659,      // 色シェーディング 量-R
        E_STR_ADJ_COLOR_SHADING_BLUE                = 4660,      // 色シェーディング 量-B

        /// <summary>
        /// Histogram uses 4701 to 4709. The channel-choice entries 4705 to 4709 all carry the same
        /// comment but are separate strings.
        /// </summary>
        E_STR_ADJ_HIST_TITLE                        = 4701,  // ヒストグラム タイトル
        E_STR_ADJ_HIST_WARNING                      = 4702,      // ヒストグラム 警告可能時ウォーニングボタン
        E_STR_ADJ_HIST_WARN_SHADOW                  = 4703,      // ヒストグラム 黒つぶれ警告
        E_STR_ADJ_HIST_WARN_HILIGHT                 = 4704,      // ヒストグラム 白とび警告
        E_STR_ADJ_HIST_CMB_ALL                      = 4705,      // ヒストグラム
        E_STR_ADJ_HIST_CMB_INTENSITY                = 4706,      // ヒストグラム
        E_STR_ADJ_HIST_CMB_RED                      = 4707,      // ヒストグラム
        E_STR_ADJ_HIST_CMB_GREEN                    = 4708,      // ヒストグラム
        E_STR_ADJ_HIST_CMB_BLUE                     = 4709,      // ヒストグラム
        
        /// <summary>
        /// Navigator uses 4730 to 4732.
        /// </summary>
        E_STR_ADJ_NAVI_TITLE                        = 4730, // ナビゲータ タイトル
        E_STR_ADJ_NAVI_LOUPELOCK                    = 4731,      // ルーペロック
        E_STR_ADJ_NAVI_COLOR_PREV                   = 4732,      // カラープレビュー
        
        /// <summary>
        /// Pixel information uses 4760 to 4765.
        /// </summary>
        E_STR_ADJ_PIXELINFO_TITLE           = 4760, // ピクセル情報 タイトル
        E_STR_ADJ_PIXELINFO_X               = 4761, // ピクセル情報 X
        E_STR_ADJ_PIXELINFO_Y               = 4762, // 　　　　      Y
        E_STR_ADJ_PIXELINFO_R               = 4763, // 　　　　      R
        E_STR_ADJ_PIXELINFO_G               = 4764, // 　　　　      G
        E_STR_ADJ_PIXELINFO_B               = 4765, // 　　　　      B
        // 調整設定用管理ダイアログ
        E_STR_ADJ_SETDLG_SAVE_TITLE         = 4900,   // 保存用 設定ダイアログタイトル
        E_STR_ADJ_SETDLG_DEL_TITLE          = 4901,   // 削除用 設定ダイアログタイトル
        E_STR_ADJ_SETDLG_SAVED              = 4902,   // 保存済みになる前の名前
        E_STR_ADJ_SETDLG_NAME               = 4903,   // 設定ダイアログ テキストボックスコントロールの前ラベル
        E_STR_ADJ_SETDLG_SAVE               = 4904,
        E_STR_ADJ_SETDLG_SAVE_DISABLE       = 4905,
        E_STR_ADJ_SETDLG_DEL                = 4906,
        E_STR_ADJ_SETDLG_DEL_DISABLE        = 4907,
        E_STR_ADJ_SETDLG_CANCEL             = 4908,
        E_STR_ADJ_SETDLG_CANCEL_DISABLE     = 4909,
        // ----- 画像情報保存ダイアログ
        E_STR_SAVEDLG_TITLE                 = 5000, // 保存ダイアログ　タイトル
        E_STR_SAVEDLG_TITLE_EXTRACT         = 5001, // 同梱JPEG出力ダイアログ　タイトル
        E_STR_SAVEDLG_FI_TITLE              = 5002, // 保存ダイアログ　ファイルグループタイトル
        E_STR_SAVEDLG_FI_ALL                = 5003, // 保存ダイアログ　ファイルすべて
        E_STR_SAVEDLG_FI_MARK               = 5004, // 保存ダイアログ　マーク付きのファイルのみ
        E_STR_SAVEDLG_FI_SELECT             = 5005, // 保存ダイアログ　選択中のファイル
        /// <summary>
        /// The SOURCESIZE caption and its _VAL entry are separate ids, one for the label and one
        /// for the value text.
        /// </summary>
        E_STR_SAVEDLG_FI_SOURCESIZE         = 5006, // 保存ダイアログ　X3Fファイルサイズ
        E_STR_SAVEDLG_FI_SIZE               = 5007, // 保存ダイアログ　出力ファイルサイズ
        E_STR_SAVEDLG_FI_SOURCESIZE_VAL     = 5008, // 保存ダイアログ　値X3Fファイルサイズ
        E_STR_SAVEDLG_FI_FILENAME           = 5009, // 保存ダイアログ　ファイル名
        E_STR_SAVEDLG_FI_FILENAME_VAL       = 5010, // 保存ダイアログ　ファイル名
        /// <summary>
        /// The singular and plural image entries are separate ids, so each language can form its
        /// own plural.
        /// </summary>
        E_STR_SAVEDLG_FI_IMAGE              = 5011, // 保存ダイアログ　画像単数
        E_STR_SAVEDLG_FI_IMAGES             = 5012, // 保存ダイアログ　画像複数
        E_STR_SAVEDLG_FI_MB                 = 5013, // 保存ダイアログ　MB単位
        E_STR_SAVEDLG_FI_MP                 = 5014, // 保存ダイアログ　MP単位
        E_STR_SAVEDLG_FI_PLURAL             = 5015, // 保存ダイアログ　複数ファイル
        E_STR_SAVEDLG_ADJ_TITLE             = 5016, // 保存ダイアログ　調整グループタイトル
        E_STR_SAVEDLG_ADJ_X3F               = 5017, // 保存ダイアログ　手動調整
        E_STR_SAVEDLG_ADJ_AUTO              = 5018, // 保存ダイアログ　撮影情報取得
        E_STR_SAVEDLG_ADJ_CUSTOM            = 5019, // 保存ダイアログ　カスタマイズ
        E_STR_SAVEDLG_ADJ_X3FSAVE           = 5020, // 保存ダイアログ　現像条件を残す
        E_STR_SAVEDLG_CUSTOM_COLOR          = 5021, // 保存ダイアログ　カラー
        E_STR_SAVEDLG_CUSTOM_BW             = 5022, // 保存ダイアログ　モノクローム
        E_STR_SAVEDLG_ADJ_CMB_CONTENT       = 5023, // 保存ダイアログ　内容
        E_STR_SAVEDLG_ADJ_SETTING           = 5024, // 保存ダイアログ　現在の設定
        E_STR_SAVEDLG_ADJ_SETTING_VAL       = 5025, // 保存ダイアログ　蛍光灯、＋0.3
        E_STR_SAVEDLG_OP_TITLE              = 5026, // 保存ダイアログ　出力設定グループタイトル
        E_STR_SAVEDLG_OP_OUTPUTIMAGE        = 5027, // 保存ダイアログ　出力画像ラベル
        E_STR_SAVEDLG_OP_COLORSPACE         = 5028, // 保存ダイアログ　色空間ラベル
        E_STR_SAVEDLG_OP_FILEFORMAT         = 5029, // 保存ダイアログ　ファイル形式ラベル
        E_STR_SAVEDLG_OP_SAMESIZE           = 5030, // 保存ダイアログ　同サイズ
        E_STR_SAVEDLG_OP_HALFSIZE           = 5031, // 保存ダイアログ　1／２
        E_STR_SAVEDLG_OP_DOUBLESIZE         = 5032, // 保存ダイアログ　２倍
        E_STR_SAVEDLG_OP_SRGB               = 5033, // 保存ダイアログ　sRGB
        E_STR_SAVEDLG_OP_APRGB              = 5034, // 保存ダイアログ　AP-RGB
        E_STR_SAVEDLG_OP_ADRGB              = 5035, // 保存ダイアログ　Adobe RGB
        E_STR_SAVEDLG_OP_CMRGB              = 5036, // 保存ダイアログ　Camera RGB
        E_STR_SAVEDLG_OP_PRORGB             = 5037, // 保存ダイアログ　ProPhoto RGB
        E_STR_SAVEDLG_OP_JPEG               = 5038, // 保存ダイアログ　8bit JPEG
        E_STR_SAVEDLG_OP_8TIFF              = 5039, // 保存ダイアログ　8bit TIFF
        E_STR_SAVEDLG_OP_16TIFF             = 5040, // 保存ダイアログ　16bit TIFF
        E_STR_SAVEDLG_OP_JPEGQLTY           = 5041, // 保存ダイアログ　JPEG画質設定
        E_STR_SAVEDLG_SP_TITLE              = 5042, // 保存ダイアログ　保存先指定グループタイトル
        E_STR_SAVEDLG_SP_SELECTBTN          = 5043, // 保存ダイアログ　フォルダ参照ボタン
        E_STR_SAVEDLG_SP_FILENAME           = 5044, // 保存ダイアログ　置いて欲しい
        E_STR_SAVEDLG_OK                    = 5045, // 保存ダイアログ　おけ
        E_STR_SAVEDLG_CANCEL                = 5046, // 保存ダイアログ　キャンセル
        E_STR_SAVEDLG_ADJ_LAST_STG          = 5047, // 保存ダイアログ　編集前の設定を使用
        E_STR_SAVEDLG_ADJ_X3F_G1            = 5048, // 保存ダイアログ　ノーマル 
        E_STR_SAVEDLG_ADJ_X3F_G2            = 5049, // 保存ダイアログ　アドバンス 
        E_STR_SAVEDLG_ADJ_X3F_G3            = 5050, // 保存ダイアログ　エキスパート
        E_STR_SAVEDLG_OP_SUPERHI            = 5051, // 保存ダイアログ　16bit Super Hi Unput
        // ----- フォルダ作成ダイアログ
        E_STR_SELECTFOLDER_TITLE            = 5100,   // フォルダ選択ダイアログ　タイトル
        E_STR_SELECTFOLDER_NEWFOLDER        = 5101,   // フォルダ選択ダイアログ　新規フォルダ
        E_STR_SELECTFOLDER_SAVEFOLDER       = 5102,   // フォルダ選択ダイアログ　保存先フォルダ
        E_STR_SELECTFOLDER_SAVEFOLDERNAME   = 5103,   // フォルダ選択ダイアログ　選択中のフォルダ名
        E_STR_SELECTFOLDER_OK               = 5104,   // フォルダ選択ダイアログ　OK
        E_STR_SELECTFOLDER_CANCEL           = 5105,   // フォルダ選択ダイアログ　キャンセル
        // ----- 新規フォルダ作成 ダイアログ
        E_STR_NEWFOLDER_TITLE               = 5200,   // 新規フォルダ作成　タイトル
        E_STR_NEWFOLDER_CURRENTFOLDER       = 5201,   // 新規フォルダ作成　選択中フォルダ
        E_STR_NEWFOLDER_CURRENTFOLDERNAME   = 5202,   // 新規フォルダ作成　新規フォルダ作成場所フォルダ名
        E_STR_NEWFOLDER_NEWFOLDERNAME       = 5203,   // 新規フォルダ作成　新規フォルダ
        E_STR_NEWFOLDER_OK                  = 5204,   // 新規フォルダ作成　OK
        E_STR_NEWFOLDER_CANCEL              = 5205,   // 新規フォルダ作成　キャンセル
        
        // ----- 印刷ダイアログ
        E_STR_PRINTDLG_TITLE                = 5300,     // 印刷ダイアログ　タイトル
        E_STR_PRINTDLG_IF_TITLE             = 5301,     // 印刷ダイアログ　ファイルグループタイトル
        E_STR_PRINTDLG_IF_ALL               = 5302,     // 印刷ダイアログ　ファイルすべて
        E_STR_PRINTDLG_IF_MARK              = 5303,     // 印刷ダイアログ　マーク付きのファイルのみ
        E_STR_PRINTDLG_IF_SELECT            = 5304,     // 印刷ダイアログ　選択中のファイル
        E_STR_PRINTDLG_IF_SOURCESIZE        = 5305,     // 印刷ダイアログ　X3Fファイルサイズ
        E_STR_PRINTDLG_FI_IMAGE             = 5306,     // 印刷ダイアログ　画像単数
        E_STR_PRINTDLG_FI_IMAGES            = 5307,     // 印刷ダイアログ　画像複数
        E_STR_PRINTDLG_FI_MB                = 5308,     // 印刷ダイアログ　MB単位
        E_STR_PRINTDLG_FI_MP                = 5309,     // 印刷ダイアログ　MP単位
        E_STR_PRINTDLG_X3FADJ_TITLE         = 5310,     // 印刷ダイアログ　調整グループタイトル
        E_STR_PRINTDLG_X3FADJ_X3F           = 5311,     // 印刷ダイアログ　手動調整
        E_STR_PRINTDLG_X3FADJ_AUTO          = 5312,     // 印刷ダイアログ　撮影情報取得
        E_STR_PRINTDLG_X3FADJ_CUSTOM        = 5313,     // 印刷ダイアログ　カスタマイズ
        E_STR_PRINTDLG_CUSTOM_COLOR         = 5314,     // 印刷ダイアログ　カラー
        E_STR_PRINTDLG_CUSTOM_BW            = 5315,     // 印刷ダイアログ　モノクローム
        E_STR_PRINTDLG_X3FADJ_CB            = 5316,     // 印刷ダイアログ　カスタマイズ調整用コンボボックス
        E_STR_PRINTDLG_PS_TITLE             = 5317,     // 印刷ダイアログ　印刷用紙グループタイトル
        E_STR_PRINTDLG_PS_SIZE              = 5318,     // 印刷ダイアログ　サイズラベル
        E_STR_PRINTDLG_PS_SIZE_CB           = 5319,     // 印刷ダイアログ　サイズコンボ
        E_STR_PRINTDLG_PS_SIZE_CB_MATCHPAPER= 5320,     // 印刷ダイアログ　用紙に合わせる(サイズコンボ要素)
        E_STR_PRINTDLG_PS_AUTOSPIN          = 5321,     // 印刷ダイアログ　かたむき自動補正
        E_STR_PRINTDLG_PS_AUTOCRP           = 5322,     // 印刷ダイアログ　自動提供
        E_STR_PRINTDLG_PS_IMGCNT            = 5323,     // 印刷ダイアログ　枚数ラベル
        E_STR_PRINTDLG_PS_IMGCNT_CB         = 5324,     // 印刷ダイアログ　枚数コンボ
        E_STR_PRINTDLG_PS_INFOPRINT         = 5325,     // 印刷ダイアログ　情報を印刷
        E_STR_PRINTDLG_PS_INFOSETTING       = 5326,     // 印刷ダイアログ　情報設定
        E_STR_PRINTDLG_PS_HEADPRINT         = 5327,     // 印刷ダイアログ　ヘッダ／フッタ印刷
        E_STR_PRINTDLG_PR_TITLE             = 5328,     // 印刷ダイアログ　プリンターグループタイトル
        E_STR_PRINTDLG_PR_PAGE              = 5329,     // 印刷ダイアログ　印刷ページ
        E_STR_PRINTDLG_PR_SPINVAL           = 5330,     // 印刷ダイアログ　Valueラベル
        E_STR_PRINTDLG_PR_PAPER             = 5331,     // 印刷ダイアログ　用紙サイズラベル
        E_STR_PRINTDLG_PR_SIZEVAL           = 5332,     // 印刷ダイアログ　サイズVALUE 
        /// <summary>
        /// The button ids jump from 5332 to 5334.
        /// </summary>
        E_STR_PRINTDLG_BTN_PS               = 5334,     // 印刷ダイアログ　詳細設定
        E_STR_PRINTDLG_BTN_PRINT            = 5335,     // 印刷ダイアログ　プリント
        E_STR_PRINTDLG_BTN_CANCEL           = 5336,     // 印刷ダイアログ　キャンセル
        E_STR_PRINTDLG_X3FADJ_LAST_STG      = 5337,     // 印刷ダイアログ　編集前の設定を使用
        E_STR_PRINTDLG_X3FADJ_G1            = 5338,     // 印刷ダイアログ　ノーマル
        E_STR_PRINTDLG_X3FADJ_G2            = 5339,     // 印刷ダイアログ　アドバンス
        E_STR_PRINTDLG_X3FADJ_G3            = 5340,     // 印刷ダイアログ　エキスパート
        
        // ---- 詳細印刷設定ダイアログ
        E_STR_PODLG_TITLE                   = 5400,  //  詳細印刷設定ダイアログ　タイトル
        E_STR_PODLG_BASIC_BTN               = 5401,  //  詳細印刷設定ダイアログ　基本設定グループ　開閉ボタン
        E_STR_PODLG_BASIC_ST                = 5402,  //  詳細印刷設定ダイアログ　基本設定グループ　情報表示STATIC
        E_STR_PODLG_PHOTO_BTN               = 5403,  //  詳細印刷設定ダイアログ　写真設定グループ　開閉ボタン
        E_STR_PODLG_PHOTO_ST                = 5404,  //  詳細印刷設定ダイアログ　写真設定グループ　情報表示STATIC
        E_STR_PODLG_PRINTPLACE              = 5405,  //  詳細印刷設定ダイアログ　印刷位置ボタン
        E_STR_PODLG_FONT                    = 5406,  //  詳細印刷設定ダイアログ　フォントボタン
        E_STR_PODLG_IP_CMB_AUTO             = 5407,  //  詳細印刷設定ダイアログ　情報設定コンボ情報フリー
        E_STR_PODLG_IP_CMB_BLIO             = 5408,  //  詳細印刷設定ダイアログ　情報設定コンボB & W IO
        E_STR_PODLG_IP_CMB_BCIO             = 5409,  //  詳細印刷設定ダイアログ　情報設定コンボBC IO
        E_STR_PODLG_IP_CMB_BRIO             = 5410,  //  詳細印刷設定ダイアログ　情報設定コンボBR IO
        E_STR_PODLG_IP_CMB_BLII             = 5411,  //  詳細印刷設定ダイアログ　情報設定コンボB & W II
        E_STR_PODLG_IP_CMB_BCII             = 5412,  //  詳細印刷設定ダイアログ　情報設定コンボBC II
        E_STR_PODLG_IP_CMB_BRII             = 5413,  //  詳細印刷設定ダイアログ　情報設定コンボBR II
        E_STR_PODLG_HEADFOOT                = 5430,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターグループ
        E_STR_PODLG_HF_CMB_TL               = 5431,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　左上
        E_STR_PODLG_HF_CMB_TC               = 5432,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　中上
        E_STR_PODLG_HF_CMB_TR               = 5433,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　右上
        E_STR_PODLG_HF_CMB_BL               = 5434,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　左下
        E_STR_PODLG_HF_CMB_BC               = 5435,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　中下
        E_STR_PODLG_HF_CMB_BR               = 5436,  //  詳細印刷設定ダイアログ　ヘッダー＆フッターコンボ　右下
        E_STR_PODLG_OK                      = 5437,  //  詳細印刷設定ダイアログ　OK
        E_STR_PODLG_CANCEL                  = 5438,  //  詳細印刷設定ダイアログ　キャンセル
        // ------ 詳細印刷設定ダイアログ プレビュー作成ダイアログ
        E_STR_PREV_CREATEDLG_TITLE          = 5460, //  印刷プレビュー作成　タイトル
        E_STR_PREV_CREATEDLG_PROG           = 5461, //  状態表示ラベル
        E_STR_PREV_CREATEDLG_CANCEL         = 5462, //  キャンセルボタン
        // 名称一括変更ダイアログ
        E_STR_RENAMEDLG_TITLE               = 5500,  // 名称一括変更ダイアログ　タイトル
        E_STR_RENAMEDLG_NAME                = 5501,  // 名称一括変更ダイアログ　名前ラベル
        E_STR_RENAMEDLG_IMAGE               = 5502,  // 名称一括変更ダイアログ　置いて欲しい
        E_STR_RENAMEDLG_NUMBER              = 5503,  // 名称一括変更ダイアログ　文字数
        E_STR_RENAMEDLG_LIST_NAME           = 5504,  // 名称一括変更ダイアログ　リストビュー：　変更前名前
        E_STR_RENAMEDLG_LIST_CHANGE         = 5505,  // 名称一括変更ダイアログ　リストビュー：　変更後名前
        E_STR_RENAMEDLG_OK                  = 5506,  // 名称一括変更ダイアログ　ＯＫ
        E_STR_RENAMEDLG_CANCEL              = 5507,  // 名称一括変更ダイアログ　キャンセル
        E_STR_RENAMEDLG_MSG_ERROR           = 5508,  // 名称一括変更ダイアログ　メッセージ　エラー
        E_STR_RENAMEDLG_MSG_ALERT           = 5509,  // 名称一括変更ダイアログ　メッセージ　アラート
        E_STR_RENAMEDLG_INVALIDNAME         = 5510,  // 名称一括変更ダイアログのリストビュー左右カラム：　無効な文字名
        E_STR_RENAMEDLG_THUMB_TITLE         = 5511,  // 名称一括変更ファイル名：　サムネイルよりファイル名 始点
        E_STR_RENAMEDLG_THUMB_FILE          = 5512,  // 名称一括変更ファイル名：　サムネイルより指定なしファイル名 終点
        E_STR_RENAMEDLG_OPENING_REVIEW      = 5513,  // 名称一括変更にてリネームすると開いているレビューを閉じる
        // スライドショーダイアログ
        E_STR_SSDLG_TITLE                   = 5600,  // スライドショーダイアログ　タイトル
        E_STR_SSDLG_TYPE                    = 5601,  // スライドショーダイアログ　種類ラベル
        E_STR_SSDLG_DURATION                = 5602,  // スライドショーダイアログ　表示時間ラベル
        E_STR_SSDLG_UNIT                    = 5603,  // スライドショーダイアログ　単位ラベル
        E_STR_SSDLG_LOOP                    = 5604,  // スライドショーダイアログ　繰り返ししない
        E_STR_SSDLG_START                   = 5605,  // スライドショーダイアログ　スライドショー実行
        E_STR_SSDLG_CANCEL                  = 5606,  // スライドショーダイアログ　キャンセル
        // スライドショーダイアログ　効果種類
        E_STR_SSDLG_TYPE_ZOOM               = 5607,  // スライドショーダイアログ　効果種類　ズーム
        E_STR_SSDLG_TYPE_FADE               = 5608,  // スライドショーダイアログ　効果種類　フェード
        E_STR_SSDLG_TYPE_ROLL               = 5609,  // スライドショーダイアログ　効果種類　スクロール
        E_STR_SSDLG_TYPE_PAGE               = 5610,  // スライドショーダイアログ　効果種類　ページ切替
        E_STR_SSDLG_TYPE_DIAMOND            = 5611,  // スライドショーダイアログ　効果種類　ダイヤモンド
        // 処理中ダイアログ
        E_STR_PROGDLG_TITLE                 = 5700,  // 処理中ダイアログ　タイトル
        E_STR_PROGDLG_DEV_AND_SAVE          = 5701,  // 処理中ダイアログ　保存中：　
        E_STR_PROGDLG_PAGE                  = 5702,  // 処理中ダイアログ　現像中：　
        E_STR_PROGDLG_CANCEL                = 5703,  // 処理中ダイアログ　キャンセル
        E_STR_PROGDLG_READ_IMG              = 5704,  // 処理中ダイアログ　画像読み込み中：　
        E_STR_PROGDLG_BATCH_SETTING         = 5705,  // 処理中ダイアログ　一括設定中：　

        // 保存設定ダイアログ
        E_STR_BATCH_SAVE_SETTING            = 5800,  // 保存設定　設定名一覧のラベル
        E_STR_BATCH_CALL_SETTING            = 5801,  // 呼出設定　設定名一覧のラベル
        E_STR_BATCH_SAVE_BUTTON             = 5802,  // 保存ボタン
        E_STR_BATCH_ASPECT_TITLE            = 5803,  // アスペクト種別
        E_STR_BATCH_SAVE_STG_TARGET         = 5804,  // 一括設定対象グループのラベル
        E_STR_BATCH_SAVE_STG_ALL_ON         = 5805,  // 全項目選択ボタンのラベル
        E_STR_BATCH_SAVE_STG_ALL_OFF        = 5806,  // 全項目非選択ボタンのラベル
        
        // スプラッシュLabel
        E_STR_SPLASH_VERSIONINFO            = 5900, // スプラッシュ：バージョン情報表記
        /// <summary>
        /// Preferences run from 6000 to 6071. 6005 is unassigned.
        /// </summary>
        E_STR_PREFERENCE_TITLE              = 6000, // 環境設定ダイアログ：タイトル
        E_STR_PREFERENCE_DISPLAYSETTING     = 6001, // 環境設定：画像詳細表示設定
        E_STR_PREFERENCE_DISPLAYSETTING_SPLASH = 6002, // 環境設定画像詳細表示設定：起動時の表示データ
        E_STR_PREFERENCE_DISPLAYSETTING_JPEGALT = 6003, // 環境設定画像詳細表示設定：JPEG付き情報表示
        E_STR_PREFERENCE_ANIMATIONAPP       = 6004, // 環境設定ダイアログ：アプリケーション動画連携
        /// <summary>
        /// The monochrome-open limit entry is 6006, and the animation-app items continue from 6007.
        /// </summary>
        E_STR_PREFERENCE_BWALT              = 6006,  // モノクローム状態で開く制限ダイアログ
        E_STR_PREFERENCE_ANIMATIONAPP_DEFAULT = 6007,  // アニメーションアプリ起動設定　デフォルトアプリ
        E_STR_PREFERENCE_ANIMATIONAPP_SELECT = 6008,  // アニメーションアプリ起動設定　ユーザ指定
        E_STR_PREFERENCE_ANIMATIONAPP_BTN_SEL= 6009,  // アニメーションアプリ起動設定　選択ボタン
        E_STR_PREFERENCE_X3FCS              = 6010,  // 環境設定ダイアログ：X3F色空間
        E_STR_PREFERENCE_X3FCS_BURIEDEXIF   = 6011,  // 環境設定X3F色空間：X3Fカメラ勝手に設定
        E_STR_PREFERENCE_X3FCS_SRGB         = 6012,  // 環境設定X3F色空間：sRGB
        E_STR_PREFERENCE_X3FCS_ADOBE        = 6013,  // 環境設定X3F色空間：adobe rgb
        E_STR_PREFERENCE_X3FCS_APPLE        = 6014,  // 環境設定X3F色空間：apple rgb
        E_STR_PREFERENCE_X3FCS_PROPHOTO     = 6015,  // 環境設定X3F色空間：pro photo rgb
        E_STR_PREFERENCE_DEFAULTSAVEPLACE   = 6016,  // 環境設定：デフォルト保存先：
        E_STR_PREFERENCE_DEFAULTSAVEPLACE_EQUAL = 6017,  // 環境設定デフォルト保存先：元ファイルと同じ場所に保存
        E_STR_PREFERENCE_DEFAULTSAVEPLACE_LAST  = 6018,  // 環境設定デフォルト保存先：前回選択した個所に保存
        E_STR_PREFERENCE_REV_OPENING_SETTING    = 6019,  // 環境設定デフォルト画像設定
        /// <summary>
        /// ALLWAYS is the spelling as declared in these identifiers.
        /// </summary>
        E_STR_PREFERENCE_REV_OPENING_X3F_ALLWAYS = 6020,  // 環境設定デフォルト画像設定：X3Fのみ
        E_STR_PREFERENCE_REV_OPENING_AUTO_ALLWAYS = 6021,  // 環境設定デフォルト画像設定：調整を元ファイルから取得
        E_STR_PREFERENCE_REV_OPENING_USE_PREVIOUS = 6022,  // 環境設定デフォルト画像設定：前画像を再利用
        E_STR_PREFERENCE_ICON_SIZE_TITLE    = 6023,  // 環境設定：サムネイルアイコンサイズ
        E_STR_PREFERENCE_ICON_SIZE_100      = 6024,  // 環境設定サムネイルアイコンサイズ：１００％
        E_STR_PREFERENCE_ICON_SIZE_125      = 6025,  // 環境設定サムネイルアイコンサイズ：１２５％
        E_STR_PREFERENCE_ICON_SIZE_150      = 6026,  // 環境設定サムネイルアイコンサイズ：１５０％
        E_STR_PREFERENCE_REVBGCOL_TITLE     = 6027,  // 環境設定：レビューの画面
        E_STR_PREFERENCE_SLIDER_WHITE       = 6028,  // 環境設定レビューの画面：白
        E_STR_PREFERENCE_SLIDER_BLACK       = 6029,  // 環境設定レビューの画面：黒
        E_STR_PREFERENCE_RESETMODE_TITLE    = 6030,  // 環境設定：リセット時の動作
        E_STR_PREFERENCE_RESET_CAPT         = 6031,  // 環境設定リセット時の動作：撮影時の値
        E_STR_PREFERENCE_RESET_ZERO         = 6032,  // 環境設定リセット時の動作：ゼロ
        E_STR_PREFERENCE_OK                 = 6033,  // 環境設定：ＯＫ
        E_STR_PREFERENCE_CANCEL             = 6034,  // 環境設定：キャンセル
        E_STR_PREFERENCE_COPYRIGHT_INFO     = 6035,  // 環境設定：著作権情報を付与する
        E_STR_PREFERENCE_COPYRIGHT_REMOVE   = 6036,  // 環境設定：撮影者情報を上書きしない
        E_STR_PREFERENCE_HIGHSPEED_MODE     = 6037,  // 環境設定：高速モード
        E_STR_PREFERENCE_HIGHSPEED_EXTRAMEMORY = 6038,  // 環境設定：追加メモリを使用して高速化をおこなう
        E_STR_PREFERENCE_REV_OPENING_SETTING_X3I = 6039,  // 環境設定デフォルト画像設定：エディットフレームのみ
        E_STR_PREFERENCE_REV_OPENING_X3I_ALLWAYS = 6040,  // 環境設定デフォルト画像設定：エディットフレーム
        E_STR_PREFERENCE_REV_OPENING_AUTO_ALLWAYS_X3I = 6041,  // 環境設定デフォルト画像設定：調整を元ファイルから取得
        E_STR_PREFERENCE_X3I_EDIT_WINDOW_SETTING = 6042,  // 環境設定：エディットフレーム機能ウィンドウ設定
        E_STR_PREFERENCE_ALWAYS_OPEN_X3I_EDIT = 6043,  // 環境設定エディットフレーム機能ウィンドウ設定：常にエディットフレームにて開く
        E_STR_PREFERENCE_BINNING_SETTING_TITLE = 6044,  //  環境設定：高速プレビュー設定
        E_STR_PREFERENCE_BINNING_SETTING_ENABLE = 6045,  //  環境設定高速プレビュー設定：ビニング機能を有効化
        E_STR_PREFERENCE_SCP_SETTING = 6046,  //  環境設定： DORTANEX Color Profile 設定
        E_STR_PREFERENCE_SCP_REVIEW_OPEN = 6047,  //  環境設定 DORTANEX Color Profile 設定：レビューウィンドウのみ表示
        E_STR_PREFERENCE_HIGHSPEED_ENABLE_GPU = 6048,  // 環境設定：GPUアクセラレーションを有効化
        E_STR_PREFERENCE_LENSDATA_UPDATE_TITLE = 6049,    // 環境設定: レンズデータ更新設定
        E_STR_PREFERENCE_LENSDATA_UPDATE_AUTO_ENABLE = 6050,    // 環境設定　レンズデータ更新設定: レンズデータ自動更新を許可
        E_STR_PREFERENCE_MODE_SETTING_TITLE          = 6051,    // 環境設定：操作モード設定
        E_STR_PREFERENCE_MODE_SETTING_CLICK          = 6052,    // 環境設定：クリック操作モードに変更
        /// <summary>
        /// The preview-cache entries 6053 to 6071 form one contiguous run that lists the sizes and
        /// the stored attributes.
        /// </summary>
        E_STR_PREFERENCE_HIGHSPEED_PRELIMINARY = 6053,  // 環境設定：プレビュー情報記憶を有効化
        E_STR_PREFERENCE_PRELIMINARY_HDD = 6054,  // 環境設定プレビュー情報記憶：HDD
        E_STR_PREFERENCE_PRELIMINARY_10GB = 6055,  // 環境設定プレビュー情報記憶：10GB
        E_STR_PREFERENCE_PRELIMINARY_25GB = 6056,  // 環境設定プレビュー情報記憶：25GB
        E_STR_PREFERENCE_PRELIMINARY_50GB = 6057,  // 環境設定プレビュー情報記憶：50GB
        E_STR_PREFERENCE_PRELIMINARY_100GB = 6058,  // 環境設定プレビュー情報記憶：100GB
        E_STR_PREFERENCE_PRELIMINARY_PRIORITY = 6059,  // 環境設定プレビュー情報記憶：記録優先
        E_STR_PREFERENCE_PRELIMINARY_POSITION = 6060,  // 環境設定プレビュー情報記憶：位置
        E_STR_PREFERENCE_PRELIMINARY_MARK = 6061,  // 環境設定プレビュー情報記憶：マーク
        E_STR_PREFERENCE_PRELIMINARY_MONOCHROME = 6062,  // 環境設定プレビュー情報記憶：モノクローム
        E_STR_PREFERENCE_PRELIMINARY_LOCK = 6063,  // 環境設定プレビュー情報記憶：ロック
        E_STR_PREFERENCE_PRELIMINARY_RATE = 6064,  // 環境設定プレビュー情報記憶：レート
        E_STR_PREFERENCE_PRELIMINARY_LABEL_RED = 6065,  // 環境設定プレビュー情報記憶：ラベル赤
        E_STR_PREFERENCE_PRELIMINARY_LABEL_YELLOW = 6066,  // 環境設定プレビュー情報記憶：ラベル黄
        E_STR_PREFERENCE_PRELIMINARY_LABEL_GREEN = 6067,  // 環境設定プレビュー情報記憶：ラベル緑
        E_STR_PREFERENCE_PRELIMINARY_LABEL_BLUE = 6068,  // 環境設定プレビュー情報記憶：ラベル青
        E_STR_PREFERENCE_PRELIMINARY_LABEL_PURPLE = 6069,  // 環境設定プレビュー情報記憶：ラベル紫
        E_STR_PREFERENCE_PRELIMINARY_X3I = 6070,  // 環境設定プレビュー情報記憶：X3I
        E_STR_PREFERENCE_PRELIMINARY_SELECT = 6071,  // 環境設定プレビュー情報記憶：選択
        /// <summary>
        /// The about dialog uses 6100 to 6104, the licence dialog 6200 to 6203, and the update
        /// button 6300.
        /// </summary>
        E_STR_ABOUTDLG_TITLE                = 6100, // アプリケーション情報ダイアログ
        E_STR_ABOUTDLG_LICENCE              = 6101, // アプリケーション情報：ソフトウェアライセンス情報
        E_STR_ABOUTDLG_DETAIL               = 6102, // アプリケーション情報：詳細情報
        E_STR_ABOUTDLG_UPDATE               = 6103, // アプリケーション情報：アップデート
        E_STR_ABOUTDLG_UPDATE_WEB_SITE      = 6104, // アプリケーション情報：アップデートＷＥＢサイト
        E_STR_LICENCEDLG_TITLE              = 6200, // ライセンスダイアログ
        E_STR_LICENCEDLG_CAUTION            = 6201, // ライセンス：ライセンスに関する注意情報
        E_STR_LICENCEDLG_COPY_CLIPBOARD     = 6202, // ライセンス：クリップボードへコピーボタン
        E_STR_LICENCEDLG_CANNOT_READ        = 6203, // ライセンス：ライセンス情報読み込み失敗
        E_STR_UPDATEBTN_VERSION             = 6300,    // ソフトウェアアップデート：　アップデート可能バージョン表示
        
        // 確認ダイアログ
        E_STR_MSGDLG_WARNING                = 7000,   // 確認ダイアログ：　タイトル
        E_STR_MSGDLG_OK                     = 7001,   // 確認ダイアログ：　OK
        E_STR_MSGDLG_CANCEL                 = 7002,   // 確認ダイアログ：　キャンセル
        E_STR_MSGDLG_YES                    = 7003,   // 確認ダイアログ：　はい
        E_STR_MSGDLG_NO                     = 7004,   // 確認ダイアログ：　いいえ
        E_STR_MSGDLG_OVERWRITE_MSG1         = 7005,   // 確認ダイアログ：　メッセージ1
        E_STR_MSGDLG_OVERWRITE_MSG2         = 7006,   // 確認ダイアログ：　メッセージ2
        E_STR_MSGDLG_OVERWRITE_ALL          = 7007,   // 確認ダイアログ：　同じ名前の保存確認メッセージ1
        E_STR_MSGDLG_MSG1_FONT              = 7008,   // 確認ダイアログ：　メッセージ1
        E_STR_MSGDLG_MSG2_FONT              = 7009,   // 確認ダイアログ：　メッセージ2
        E_STR_MSGDLG_OVERWRITE_JPEG         = 7010,   // 確認ダイアログ：　JPEG保存確認メッセージ1
        E_STR_MSGDLG_X3F_WRITE              = 7011,   // 確認ダイアログ：　.Save先がX3Fなのでだめメッセージ1
        E_STR_MSGDLG_NOT_SAVE_SETTING       = 7012,   // 確認ダイアログ：　保存設定:選択項目なし
        /// <summary>
        /// These thumbnail messages use the 7000 range rather than the thumbnail range at 1000.
        /// </summary>
        E_STR_THUMB_MESSAGE_UNLOCKDEL       = 7013,       // サムネイル：ロックされたファイルは削除できない
        E_STR_THUMB_MESSAGE_SELDEL          = 7014,       // サムネイル：選択ファイルを削除可能か
        E_STR_THUMB_MESSAGE_NOTCREATEFILE   = 7015,       // サムネイル：コピー、貼り付けの途中で失敗
        E_STR_THUMB_MESSAGE_DELFOLDER       = 7016,       // サムネイル：フォルダ削除可能か
        E_STR_MSGDLG_PRINTER_NOT_FOUND      = 7017,  // 確認ダイアログ：　印刷時にプリンタが見つからない
        E_STR_MSGDLG_TITLE_CAUTION          = 7018,   // サムネイル　Reviewオープン時に過去のファイルが開いてるかもしれない
        E_STR_MSGDLG_CLOSE_REVIEW_MSG       = 7019,   // サムネイル　Reviewオープン時に過去のファイルが開いてるかもしれない
        E_STR_MSGDLG_TITLE_CLOSING_REVIEW   = 7020,        // サムネイル　レビュー起動時に、前回起動していたレビューを閉じるかどうか
        E_STR_MSGDLG_CLOSING_REVIEW_MSG     = 7021,        // サムネイル　レビュー起動時に、前回起動していたレビューを閉じるかどうか
        /// <summary>
        /// 7031 and 7032 are declared before the checkbox entries at 7022 and 7023.
        /// </summary>
        E_STR_MSGDLG_WARN_X3I_COMP_FLAG     = 7031,        // x3iの出力警告
        E_STR_MSGDLG_CAUTION_X3I_NUMBER     = 7032,        // x3i番号の強制表示警告
        // メッセージダイアログ　チェックボックス
        E_STR_CAUTIONDLG_NODISPLAY_MSG         = 7022,   // これ以降表示しないメッセージ
        E_STR_CAUTIONDLG_OK                    = 7023,   // ダイアログの中央下のOK
        E_STR_CAUTIONDLG_NODISPLAY_MSG_CURRENT = 7034,        //　これ以降このメッセージは非表示　カレント表示
        E_STR_CAUTIONDLG_AUTO_UPDATE           = 7035,        //　アップデートチェックを今後も行う　カレント表示
        /// <summary>
        /// The high-speed warning is 7030, between the groups above.
        /// </summary>
        E_STR_MSGDLG_WARN_HIGHSPEED         = 7030,        // 高速モードを有効にしますか？
        /// <summary>
        /// The quick-view message is 7100, and the X3F save refusal is 7500.
        /// </summary>
        E_STR_MESSAGE_QUICK_NO_IMAGE        = 7100,       // クイックビューで画像が選択されていない場合、Review起動しようとした場合
        E_STR_MSGDLG_CANNOT_SAVE_X3F        = 7500,       // X3F設定で色補正無しで保存しようとした場合
        
        // アプリケーションエラー
        E_STR_MSGDLG_ERROR                  = 8000,     // アプリケーションエラー・ダイアログ：タイトル
        E_STR_MSGDLG_ERR_BUSY               = 8001,     // アプリケーションエラーメッセージ：CO_E_E_BUSY
        E_STR_MSGDLG_ERR_REQ_RESTART        = 8002,     // アプリケーションエラーメッセージ：CO_E_E_REQ_RESTART
        E_STR_MSGDLG_ERR_FAULTY_PARAM       = 8003,     // アプリケーションエラーメッセージ：CO_E_E_FAULTY_PARAM
        E_STR_MSGDLG_ERR_FILE_BROKEN        = 8004,     // アプリケーションエラーメッセージ：CO_E_FILE_BROKEN
        E_STR_MSGDLG_ERR_UNSUPPORT_REQ      = 8005,     // アプリケーションエラーメッセージ：CO_E_UNSUPPORT_REQ
        E_STR_MSGDLG_ERR_FILEIO_ERR         = 8006,     // アプリケーションエラーメッセージ：CO_E_FILEIO_ERR
        E_STR_MSGDLG_ERR_FILEIO_PATH        = 8007,     // アプリケーションエラーメッセージ：CO_E_FILEIO_PATH
        /// <summary>
        /// This entry is 8009. No member has 8008.
        /// </summary>
        E_STR_MSGDLG_ERR_NOFIND_FILE        = 8009,     // アプリケーションエラーメッセージ：CO_E_NOFIND_FILE
        E_STR_MSGDLG_ERR_READONLY           = 8010,     // アプリケーションエラーメッセージ：CO_E_READONLY
        E_STR_MSGDLG_ERR_READERR            = 8011,     // アプリケーションエラーメッセージ：CO_E_READERR
        E_STR_MSGDLG_ERR_WRITEERR           = 8012,     // アプリケーションエラーメッセージ：CO_E_WRITEERR
        E_STR_MSGDLG_ERR_DISK_FULL          = 8013,     // アプリケーションエラーメッセージ：CO_E_DISK_FULL
        E_STR_MSGDLG_ERR_NOFIND_ICC         = 8014,     // アプリケーションエラーメッセージ：CO_E_NOFIND_ICC
        E_STR_MSGDLG_ERR_NOFIND_PREV        = 8015,     // アプリケーションエラーメッセージ：CO_E_NOFIND_PREV
        E_STR_MSGDLG_ERR_MEM_FAILED         = 8016,     // アプリケーションエラーメッセージ：CO_E_MEM_FAILED
        E_STR_MSGDLG_ERR_GENERAL_ERR        = 8017,     // アプリケーションエラーメッセージ：CO_E_GENERAL_ERR
        E_STR_MSGDLG_ERR_SYSTEM_ERR         = 8018,     // アプリケーションエラーメッセージ：CO_E_SYSTEM_ERR
        E_STR_MSGDLG_ERR_VERS_ERR           = 8019,     // アプリケーションエラーメッセージ：CO_E_VERS_ERR
        E_STR_MSGDLG_ERR_TEMPFILE_ERR       = 8020,     // アプリケーションエラーメッセージ：CO_E_TEMPFILE_ERR
        /// <summary>
        /// CLFILE is 8029, the GPU error is 8030, and 8026 to 8028 are declared after both.
        /// </summary>
        E_STR_MSGDLG_ERR_CLFILE_ERR         = 8029,     // アプリケーションエラーメッセージ：CO_E_CLFILE_ERR
        E_STR_MSGDLG_ERR_GPU_ERR            = 8030,       // アプリケーションエラーメッセージ：GPUで問題が発生
        /// <summary>
        /// 8026 to 8028 fill the gap below 8029 even though they are declared later.
        /// </summary>
        E_STR_MSGDLG_ERR_FAILED_DLL_LOAD    = 8026,       // アプリケーションエラーメッセージ：E_STR_MSGDLG_ERR_FAILED_DLL_LOAD	
        E_STR_MSGDLG_ERR_LOUPE_LOCK         = 8027,       // アプリケーションエラーメッセージ：E_STR_MSGDLG_ERR_LOUPE_LOCK
        E_STR_MSGDLG_ERR_APP_NOTFOUND       = 8028,       // アプリケーションエラーメッセージ：アニメーションアプリが見つからない
        //
        E_STR_MSGDLG_LDUD_TITLE             = 9000,  // レンズデータ更新：　タイトル
        E_STR_MSGDLG_LDUD_PROCS             = 9001,  // レンズデータ更新：　ダウンロード中
        E_STR_MSGDLG_LDUD_FINISHED          = 9002,  // レンズデータ更新：　ダウンロード終了
        E_STR_MSGDLG_LDUD_NONE              = 9003,  // レンズデータ更新：　データがない
        E_STR_MSGDLG_LDUD_NONCONNECT        = 9004,  // レンズデータ更新：　サーバに接続できませんでした
        E_STR_MSGDLG_LDUD_TIMERETRY         = 9005,  // レンズデータ更新：　一定時間無通信により通信がタイムアウトしました
        E_STR_MSGDLG_LDUD_RETRY             = 9006,  // レンズデータ更新：　通信の途中エラーがありリトライしています 
        E_STR_MSGDLG_LDUD_CANNOTFINISH      = 9007,  // レンズデータ更新：　更新を完了できませんでした
        E_STR_MSGDLG_LDUD_ERRCODE           = 9008,  // レンズデータ更新：　以下のエラーコードがかえりました
        E_STR_MSGDLG_LDUD_CANCEL            = 9009,  // レンズデータ更新：　キャンセルが押されました
        /// <summary>
        /// 9010 to 9012 are confirmation texts that share the lens-data range.
        /// </summary>
        E_STR_MSGDLG_SPPUD_REQUEST          = 9010,  // 確認ダイアログ：　SPPが古い可能性があります
        E_STR_MSGDLG_SPPUD_NONE             = 9011,  // 確認ダイアログ：　ありません
        E_STR_MSGDLG_LDUD_REQUEST           = 9012,  // 確認ダイアログ：　レンズデータに新しいものがあります
        // リンク
        E_STR_LNK_WORLDWIDE_NETWORK_URL     = 10000, // サムネイルメニュー世界中のふうさんとつながるを選択した場合のリンクURL

		// --- X3I画面    
        E_STR_X3I_MENU_FILE_OPEN_REVIEW    = 11000,    // X3Iメニュー：　レビューで開く
        E_STR_X3I_MENU_FILE_SAVE_IMAGE     = 11001,    // X3Iメニュー：　作成画像として保存	
        E_STR_X3I_MENU_FILE_SAVE_FLAG      = 11002,    // X3Iメニュー：　作成フレームとして保存	
        E_STR_X3I_MENU_FILE_INFO           = 11003,    // X3Iメニュー：　プロパティ
        E_STR_X3I_MENU_FILE_PRINT_SETTING  = 11004,    // X3Iメニュー：　プリンタ設定
        E_STR_X3I_MENU_FILE_PRINT          = 11005,    // X3Iメニュー：　印刷
        E_STR_X3I_MENU_FILE_CLOSE          = 11006,    // X3Iメニュー：　編集フレームを閉じる
        E_STR_X3I_MENU_FILE_EXIT           = 11007,    // X3Iメニュー：　アプリケーションを終了
        E_STR_X3I_MENU_EDIT_FULL_FLAG      = 11008,    // X3Iメニュー：　フル編集
        E_STR_X3I_MENU_EDIT_ROTATE_CW      = 11009,    // X3Iメニュー：　右回転
        E_STR_X3I_MENU_EDIT_ROTATE_CCW     = 11010,    // X3Iメニュー：　左回転
        E_STR_X3I_MENU_EDIT_COPY_X3F_FILE  = 11011,    // X3Iメニュー：　X3Fファイルコピー
        E_STR_X3I_MENU_DISP_EXPOSURE_ADJ   = 11012,    // X3Iメニュー：　露出補正
        /// <summary>
        /// The display-size items are 11021 to 11025, declared before 11013 to 11016.
        /// </summary>
        E_STR_X3I_MENU_DISP_SIZE_MIN       = 11021,    // X3Iメニュー：　最小表示
        E_STR_X3I_MENU_DISP_SIZE_SMALL     = 11022,    // X3Iメニュー：　小さく表示
        E_STR_X3I_MENU_DISP_SIZE_MID       = 11023,    // X3Iメニュー：　中くらいに表示
        E_STR_X3I_MENU_DISP_SIZE_BIG       = 11024,    // X3Iメニュー：　大きく表示
        E_STR_X3I_MENU_DISP_SIZE_INFO      = 11025,    // X3Iメニュー：　画像情報表示
        E_STR_X3I_MENU_HELP_HELP           = 11026,    // X3Iメニュー：　ヘルプ　
        E_STR_X3I_MENU_HELP_ABOUT          = 11027,    // X3Iメニュー：　バージョン情報　
        E_STR_X3I_MENU_HELP_WWNETWORK      = 11028,    // X3Iメニュー：　世界中のふうさんとつながる
        // --- X3Iポップアップメニュー
        E_STR_X3I_CONTEXT_ZOOM_400          = 11014,    // X3Iポップアップメニュー：　表示倍率４００％
        E_STR_X3I_CONTEXT_ZOOM_200          = 11015,    // X3Iポップアップメニュー：　表示倍率２００％
        E_STR_X3I_CONTEXT_ZOOM_SAMESIZE     = 11013,    // X3Iメニュー：　実寸表示
        E_STR_X3I_CONTEXT_ZOOM_FIT          = 11016,    // X3Iポップアップメニュー：　ウインドウサイズにフィット（画面全体表示）
        E_STR_X3I_CONTEXT_ZOOM_25           = 11029,    // X3Iポップアップメニュー：　表示倍率25％
        E_STR_X3I_CONTEXT_ZOOM_50           = 11030,    // X3Iポップアップメニュー：　表示倍率50％
        E_STR_X3I_CONTEXT_ZOOM_100          = 11031,    // X3Iポップアップメニュー：　表示倍率100％
        
        /// <summary>
        /// The X3I top-level menu titles are 11017 to 11020.
        /// </summary>
        E_STR_X3I_MENU_FILE                = 11017,    // X3Iメニュー：　ファイル
        E_STR_X3I_MENU_EDIT                = 11018,    // X3Iメニュー：　編集
        E_STR_X3I_MENU_DISP                = 11019,    // X3Iメニュー：　表示
        E_STR_X3I_MENU_HELP                = 11020,    // X3Iメニュー：　ヘルプ
        // --- ツールチップによる機能説明
        E_STR_TOOLCHIP_EXPLANATION_X3F_SETTING        = 12000,    // 機能説明：X3F詳細設定
        E_STR_TOOLCHIP_EXPLANATION_FULLRES            = 12001,    // 機能説明：フルレソリューション
        E_STR_TOOLCHIP_EXPLANATION_DETAIL             = 12002,    // 機能説明：詳細設定-ディテール
        E_STR_TOOLCHIP_EXPLANATION_SHARPNESS          = 12003,    // 機能説明：詳細設定-シャープネス
        E_STR_TOOLCHIP_EXPLANATION_X3FFILLLIGHT       = 12004,    // 機能説明：詳細設定-x3fヴェリアブル＆フィル
        E_STR_TOOLCHIP_EXPLANATION_CA_PROFILE         = 12005,    // 機能説明：詳細設定-色収差プロファイル
        E_STR_TOOLCHIP_EXPLANATION_GHOST              = 12006,    // 機能説明：詳細設定-ゴースト
        E_STR_TOOLCHIP_EXPLANATION_HLC                = 12007,    // 機能説明：詳細設定-ハイライトコントロール
        E_STR_TOOLCHIP_EXPLANATION_PREFERENCE_SCP     = 12008,    // 機能説明：環境設定-SIGMAカラープロファイル
        E_STR_TOOLCHIP_EXPLANATION_PREFERENCE_GPU     = 12009,    // 機能説明：環境設定-GPUアクセラレーション
        E_STR_TOOLCHIP_EXPLANATION_PREFERENCE_BINNING = 12010,    // 機能説明：環境設定-高速プレビュー
        E_STR_TOOLCHIP_EXPLANATION_PREFERENCE_X3IEDIT = 12011,    // 機能説明：環境設定_エディットフレーム
        E_STR_TOOLCHIP_EXPLANATION_WHATS_NEW_UPDATA   = 12012,    // 機能説明：新着情報（アップデート）
        E_STR_TOOLCHIP_EXPLANATION_WHATS_NEW_DETAIL   = 12013,    // 機能説明：新着情報（詳細）
        E_STR_TOOLCHIP_EXPLANATION_WHATS_NEW_NONE     = 12014,    // 機能説明：新着情報（新着なし）
        E_STR_TOOLCHIP_EXPLANATION_WHATS_NEW_LENS     = 12015,    // 機能説明：新着情報（レンズ）
        E_STR_TOOLCHIP_EXPLANATION_COLOR_MODE_SLIDER  = 12016,    // 機能説明：彩度モード（色拡張、デュオトーン、カームスライダー）
        E_STR_TOOLCHIP_EXPLANATION_TONE_CURVE_PRESET  = 12017,    // 機能説明：トーンカーブ（カスタム設定）
        E_STR_TOOLCHIP_EXPLANATION_DIST_PROFILE       = 12018,    // 機能説明：歪曲（プロファイル収差補正、）
        E_STR_TOOLCHIP_EXPLANATION_DIFFRACTION        = 12019,    // 機能説明：回折（ディフラクション補正）
        E_STR_TOOLCHIP_EXPLANATION_VIGNET             = 12020,    // 機能説明：周辺画像劣化補正（ビネットコントロール）
        E_STR_TOOLCHIP_EXPLANATION_SHADING_EFFECT     = 12021,    // 機能説明：シェーディング効果
        E_STR_TOOLCHIP_EXPLANATION_COLOR_SHADING      = 12022,    // 機能説明：色シェーディング
        E_STR_TOOLCHIP_EXPLANATION_TONING_SLIDER      = 12023,    // 機能説明：トーニング（トーニングスライダー）
        E_STR_TOOLCHIP_EXPLANATION_CA_SLIDERS         = 12024,    // 機能説明：色収差補正（スライダ）
        

        
        // フィルタ選択ダイアログ
        E_STR_FILTER_DLG                     = 13000,
        E_STR_FILTER_DLG_MARK                = 13001,
        E_STR_FILTER_DLG_MARK_ON             = 13002,
        E_STR_FILTER_DLG_MARK_OFF            = 13003,
        E_STR_FILTER_DLG_MONOCHROME          = 13004,
        E_STR_FILTER_DLG_MONOCHROME_ON       = 13005,
        E_STR_FILTER_DLG_MONOCHROME_OFF      = 13006,
        E_STR_FILTER_DLG_LOCK                = 13007,
        E_STR_FILTER_DLG_LOCK_ON             = 13008,
        E_STR_FILTER_DLG_LOCK_OFF            = 13009,
        E_STR_FILTER_DLG_RATING              = 13010,
        E_STR_FILTER_DLG_RATING_ONE          = 13011,
        E_STR_FILTER_DLG_RATING_TWO          = 13012,
        E_STR_FILTER_DLG_RATING_THREE        = 13013,
        E_STR_FILTER_DLG_RATING_FOUR         = 13014,
        E_STR_FILTER_DLG_RATING_FIVE         = 13015,
        E_STR_FILTER_DLG_RATING_NONE         = 13016,
        E_STR_FILTER_DLG_LABEL               = 13017,
        E_STR_FILTER_DLG_LABEL_RED           = 13018,
        E_STR_FILTER_DLG_LABEL_YELLOW        = 13019,
        E_STR_FILTER_DLG_LABEL_GREEN         = 13020,
        E_STR_FILTER_DLG_LABEL_BLUE          = 13021,
        E_STR_FILTER_DLG_LABEL_PURPLE        = 13022,
        E_STR_FILTER_DLG_LABEL_NONE          = 13023,
        E_STR_FILTER_DLG_FILE                = 13024,
        E_STR_FILTER_DLG_FILE_X3F            = 13025,
        E_STR_FILTER_DLG_FILE_X3I            = 13026,
        E_STR_FILTER_DLG_FILE_TIFF           = 13027,
        E_STR_FILTER_DLG_FILE_JPEG           = 13028,
        E_STR_FILTER_DLG_FILE_DNG            = 13029,
        E_STR_FILTER_DLG_FILE_AVI            = 13030,
        E_STR_FILTER_DLG_BUTTON_ALL_ON       = 13031,
        E_STR_FILTER_DLG_BUTTON_ALL_OFF      = 13032,
        E_STR_FILTER_DLG_BUTTON_OK           = 13033,
        E_STR_FILTER_DLG_BUTTON_CANCEL       = 13034,
    }
    
}
