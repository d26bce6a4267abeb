/*
 * Shares opened handles of one data file among cursors, keeping a separate pool of open files for
 * each cursor mode. A request for a record or header reuses a file in that mode's pool when none
 * of the file's handed-out references has the same number. Otherwise another instance of the file
 * is opened, so a second cursor on the same table and mode gets its own open file. A released
 * reference closes its file once no references remain and no lock is marked.
 */
using System;
using System.Collections;

namespace Sage.Data.Pervasive.Transactional {

	/// <summary>
	/// Describes one table: its name, whether it is a record or a header, and that record's or
	/// header's number in the file.
	/// </summary>
	internal class TableInfo {

		public string TableName;
		public TableTypes TableType;
		public int TableNum;

		public TableInfo() {

			TableName = string.Empty;
			TableType = TableTypes.Unknown;
			TableNum = 0;

		}

	}

	internal class IODataFileCache {

		private class FileTableInfo {

			public IVirtualDataFile DataFileRef;

			public ArrayList TableRefs;
			/// <summary>
			/// While set, the file stays open even after its last table reference is released.
			/// </summary>
			public bool HasLocks;

			public FileTableInfo(IVirtualDataFile dataRef) {

				DataFileRef = dataRef;
				TableRefs = new ArrayList();
				HasLocks = false;

			}

		}

		private IVirtualDataFolder _folder;
		private string _fullName;
		private Type _fileType;
		private int _tranGroup;

		/// <summary>
		/// Maps each CursorMode to the list of FileTableInfo entries for files opened in that mode.
		/// </summary>
		private Hashtable _modePool;

		public IODataFileCache(IVirtualDataFolder folder, string fullName, Type type, int tranGroup) {

			_folder = folder;
			_fullName = fullName;
			_fileType = type;
			_tranGroup = tranGroup;

			_modePool = new Hashtable();

		}

		public string FullName {

			get { return _fullName; }

		}

		public object GetTableRef(CursorMode mode, TableInfo info, bool open_incompatible) {

			object tableRef = null;

			bool match;

			ArrayList files = FileList(mode);

			foreach (FileTableInfo fi in files) {

				// A file matches until one of its references has the requested number.
				match = true;

				foreach (object tr in fi.TableRefs) {

					switch (info.TableType) {

						case TableTypes.Record:

							IVirtualRecord r = tr as IVirtualRecord;

							if (info.TableNum == r.RecordNum) {

								match = false;

							}

							break;

						case TableTypes.Header:

							IVirtualHeader h = tr as IVirtualHeader;

							if (info.TableNum == h.HeaderNum) {

								match = false;

							}

							break;

					}

					if (!match) {

						break;

					}

				}

				if (match) {

					tableRef = TableRefFromFile(info.TableType, fi.DataFileRef, info.TableNum);

					// The new reference is recorded on the file, so a later request for the same
					// number skips this file.
					fi.TableRefs.Add(tableRef);

					break;

				}

			}

			if (tableRef == null) {

				// No open file in this mode could take the table, so another instance is opened
				// and added to the pool.
				IVirtualDataFile fileRef = OpenFile(mode, open_incompatible);

				FileTableInfo fileInfo = new FileTableInfo(fileRef);

				files.Add(fileInfo);

				tableRef = TableRefFromFile(info.TableType, fileRef, info.TableNum);

				fileInfo.TableRefs.Add(tableRef);

			}

			return tableRef;
		}

		public object TableRefFromFile(TableTypes type, IVirtualDataFile file, int num) {

			switch (type) {

				case TableTypes.Record:

					return file.Data.GetRecord(num);

				case TableTypes.Header:

					return file.Data.GetHeader(num);

				default:

					throw new ApplicationException("Unknown table type.");

			}

		}

		public void SetLockReference(object tableRef) {

			foreach (ArrayList files in _modePool.Values) {

				foreach (FileTableInfo fi in files) {

					if (fi.TableRefs.Contains(tableRef)) {

						// Only the first file found that holds the reference is marked.
						fi.HasLocks = true;

						return;

					}

				}

			}

		}

		public void RemoveLockReference(object tableRef) {

			foreach (ArrayList files in _modePool.Values) {

				foreach (FileTableInfo fi in files) {

					if (fi.TableRefs.Contains(tableRef)) {

						fi.HasLocks = false;

						return;

					}

				}

			}

		}

		public void ReleaseTableRef(object tableRef) {

			foreach (ArrayList files in _modePool.Values) {

				foreach (FileTableInfo fi in files) {

					if (fi.TableRefs.Contains(tableRef)) {

						fi.TableRefs.Remove(tableRef);

						// A file is closed and dropped only when no references are left and no
						// lock is marked.
						if (fi.TableRefs.Count == 0 && !fi.HasLocks) {

							fi.DataFileRef.Close();

							// The method returns right after this, so the list is not enumerated
							// after it changes.
							files.Remove(fi);

						}

						return;

					}

				}

			}

		}

		private ArrayList FileList(CursorMode mode) {

			ArrayList list = _modePool[mode] as ArrayList;

			if (list == null) {

				list = new ArrayList();

				// A mode gets its list on first use, so every mode used has an entry afterwards.
				_modePool.Add(mode, list);

			}

			return list;

		}

		private IVirtualDataFile OpenFile(CursorMode mode, bool open_incompatible) {

			// An instance of the stored file type is created with the folder as its one
			// constructor argument, so each call yields a new handle on the same path.
			IVirtualDataFile file = (IVirtualDataFile)Activator.CreateInstance(_fileType, new object[] {_folder});

			file.Open(_fullName, _tranGroup, mode, open_incompatible);

			return file;

		}

	}

}
