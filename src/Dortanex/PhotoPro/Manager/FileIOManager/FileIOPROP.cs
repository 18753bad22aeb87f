/*
 * Turns the PROP section of an image file into IFD entries so its properties can be handled like
 * tag data. readProp finds the section's start through getPropOffset, which scans the directory
 * entries already loaded into fileInfo. It then reads the section into fileInfo.Property and
 * converts each property whose name the tag table knows into a Unicode IfdEntry in
 * fileInfo.IfdInfo.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
	public class FileIOPROP
	{
	//お問い合わせNo.#280 2012/12/27 start
		/// <summary>
		/// PROP情報を取得する。
		/// </summary>
		public EmReturn readProp(FileIOReadWrite fileRead, ImageFileInfo fileInfo)
		{
			EmReturn iRtn = EmReturn.OK;

			//PROPオフセット位置を取得
			uint uiOffset = 0;
			// When no directory entry has type PROP, NOT_EXIST comes back here and is returned
			// before anything is read.
			iRtn = this.getPropOffset(fileInfo, ref uiOffset);
			if (iRtn != EmReturn.OK)
			{
				return iRtn;
			}
			
			//PropSectionTagを取得する。
			FileIOPropertySection oFileProperty = new FileIOPropertySection();
			iRtn = oFileProperty.readPropertySection(fileRead, uiOffset, fileInfo.Property);
			if (iRtn != EmReturn.OK)
			{
				return iRtn;
			}

			X3FTagIdTable tagIdTable = new X3FTagIdTable();
			foreach (PropertySectionEntry propEntry in fileInfo.Property.entry)
			{
				//PROPのTagNameとIFD情報のTagIDの対応表よりTagIDを取得する
				//対応表から取得できない場合は取得しない
				uint tagId = 0;
				iRtn = tagIdTable.getTagId(propEntry.propName, ref tagId);
				// Names missing from the table are skipped, and the status is reset to OK so a
				// skipped name does not become the method's result.
				if (iRtn == EmReturn.NOT_EXIST)
				{
					iRtn = EmReturn.OK;
					continue;
				}

				IfdEntry ifdEntry = new IfdEntry();
				ifdEntry.tagId = tagId;
				ifdEntry.fieldType = EmFieldType.UNICODE;

				// A null value still yields an entry, with count 1 and one empty string.
				if (propEntry.propValue == null)
				{
					//Flagが0x02で値が無い場合はnullのため、空のValueを設定
					ifdEntry.count = 1;
					ifdEntry.Value.Add("");
				}
				else
				{
					ifdEntry.count = propEntry.propValue.Length;
					ifdEntry.Value.Add(propEntry.propValue);
				}

				ifdEntry.valueOffset = propEntry.offsetValue;
				fileInfo.IfdInfo.addEntry(ifdEntry);
			}

			return iRtn;

		}

		/// <summary>
		/// PropertyのOffsetを取得する
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <param name="offset"></param>
		/// <returns></returns>
		private EmReturn getPropOffset(ImageFileInfo fileInfo, ref uint offset)
		{
			DirectorySectionEntry entry = null;
			// The first PROP entry in directory order wins, and later ones are ignored.
			for (int index = 0; index < fileInfo.Directory.EntriesNumber; index++)
			{
				entry = fileInfo.Directory.entry[index];
				if (entry.Type == "PROP")
				{
					//PROPの開始位置を取得
					offset = entry.Offset;
					return EmReturn.OK;
				}
			}

			return EmReturn.NOT_EXIST;
		}
		//お問い合わせNo.#280 2012/12/27 end
	}
}
