/*
 * Helpers for a program that keeps its data in text files of "|"-separated records and its
 * settings in XML option files. Data files are read into one string whose records are joined by
 * "\r". That string is split into records and then into DataTable rows, and files are rewritten a
 * record at a time by position. The nested classes load and save option and tip documents shaped
 * as category elements holding named elements, show tips in a modal form, and attach extra
 * behaviour to a TreeView, a ComboBox and a scrolling panel. Most file errors are shown in a
 * MessageBox and come back as "", null or false instead of an exception. The static path fields
 * are shared by every method that builds a file name.
 */
using System;
using System.Xml;
using System.Data;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace Dallatix
{
	
	
	/// <summary>
    /// Provides helper functions for working with tables, string input, user input, etc.
	/// </summary>
	internal sealed class CommonFunctions
	{
		/// <summary>
		/// Separates the fields of one record. SplitCells and its variants split on the same '|'
		/// character written literally. FilterSavingChars turns any '|' in user text into "\0" so
		/// that text cannot split a record.
		/// </summary>
		public const string FieldDelimeter = "|";
		/// <summary>
		/// A line that starts with this character is a header line, and LoadOnlyDataFromFile skips
		/// it.
		/// </summary>
		public const string FieldIdentifier = "^";
		/// <summary>
		/// Folder of the executing assembly. Static fields are initialized in textual order, so
		/// this is set before data_path reads it.
		/// </summary>
		public static string app_path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		/// <summary>
		/// Ends with a backslash so callers can append a bare file name. The debug log ppclog.txt
		/// is written here.
		/// </summary>
		public static string data_path = Path.Combine(app_path, "data") + "\\";
		/// <summary>
		/// Copied from data_path once, when the type is initialized, so a later assignment to
		/// data_path does not change it.
		/// </summary>
		public static string cache_path = data_path;
		/// <summary>
		/// Unlike data_path, this path has no trailing separator.
		/// </summary>
		public static string reports_path = Path.Combine(app_path, "reports");

		/// <summary>
        /// Removes non-numeric characters from a passed in string. Removes any character that is not 0 - 9 or Decimal.
		/// </summary>
        public static string NumericText(string _str)
        {
            // Each rejected character is removed at its first occurrence in the shrinking string.
            // The loop walks the array ToCharArray made from the original text, so every
            // occurrence is visited and removed. Example: "1a2:3.b" keeps digits, colons and
            // periods and gives "12:3.". A null argument throws at ToCharArray.
            string returnValue = _str;
            foreach (char c in returnValue.ToCharArray())
            {
                // & binds tighter than |, so this reads as "a digit, or ':', or '.'". Both are
                // non-short-circuit operators on bools.
                if (c >= '0' & c <= '9' | c == ':' | c == '.')
                {

                }
                else
                {
                    returnValue = returnValue.Remove(returnValue.IndexOf(c), 1);
                }
            }
            return returnValue;
        }

        /// <summary>Capitalize a word </summary>
        public static string capitalizeWord(string word)
        {
            // Empty input returns null, not "". Only the first character is changed: "hello" gives
            // "Hello" and "hELLO" gives "HELLO". ToUpper uses the current culture.
            if (word.Length > 0)
            {
                return word.Substring(0, 1).ToUpper() + word.Substring(1);
            }
            else
            {
                return default(string);
            }
        }

		/// <summary>
        /// Removes non-numeric characters from a passed in string. Removes any character that is not 0 - 9.
		/// </summary>
        public static string PositiveIntegerText(string _str)
        {
            // Same removal scheme as NumericText, but only 0–9 survive, so sign and decimal point
            // are lost: "-12.5" becomes "125".
            string returnValue = _str;
            foreach (char c in returnValue.ToCharArray())
            {
                if (c >= '0' & c <= '9')
                {

                }
                else
                {
                    returnValue = returnValue.Remove(returnValue.IndexOf(c), 1);
                }
            }
            return returnValue;
        }

		/// <summary>
		/// Replaces tildes with carriage return + line feed
		/// </summary>
		public static string ReplaceControlChars(string _str)
		{
			// Undoes the newline mapping that FilterSavingChars applies before saving. The "\0"
			// written in place of "|" is not turned back.
			return Strings.Replace(_str , "~" , "\r\n");
		}
		
		
		
		/// <summary>
		/// Replaces field delimiter characters with characters that will not be saved in table. 
		/// </summary>
		public static string FilterSavingChars(ref string _str)
		{
			if (! Information.IsDBNull(_str))
			{
				// The change is written back to the caller's variable through ref and also
				// returned. "\r\n" is replaced before a lone "\r" or "\n", so a Windows line break
				// becomes a single "~". Example: "a|b\r\nc" becomes "a\0b~c".
				_str = _str.Replace(CommonFunctions.FieldDelimeter , "\0");
				_str = _str.Replace("\r\n" , "~");
				_str = _str.Replace("\r" , "~");
				_str = _str.Replace("\n" , "~");
				return _str;
			}
			else
			{
				return "\0";
			}
		}

        public static float FilterNumeric(ref string _txtObjectValue)
        {
            // This 0 is returned for empty text and for every failed conversion.
            float returnValue = 0;
            try
            {
                // Empty text skips the conversion and yields 0.
                if (!Information.IsDBNull(_txtObjectValue) && Strings.StrComp(_txtObjectValue, string.Empty, CompareMethod.Binary) != 0)
                {
                    // Convert.ToSingle parses with the current culture, so the decimal separator
                    // follows the machine settings. "3.5" gives 3.5 where '.' is that separator.
                    returnValue = Convert.ToSingle(_txtObjectValue);
                }
            }
            catch (ArgumentNullException eArgNull)
            {
                ArgumentNullException ex = (ArgumentNullException)eArgNull;
                // Every catch block here does the same thing: the result stays 0 and a message
                // goes only to the console. Nothing is rethrown, so the caller gets 0 for bad
                // input as well as for "0".
                returnValue = 0;
                Console.WriteLine("String is null.");
            }
            catch (FormatException eFormat)
            {
                FormatException ex = (FormatException)eFormat;
                returnValue = 0;
                Console.WriteLine("String does not consist of an optional sign followed by a series of digits.");
            }
            catch (OverflowException eOverflow)
            {
                OverflowException ex = (OverflowException)eOverflow;
                returnValue = 0;
                Console.WriteLine("Overflow in string to int conversion.");
            }
            catch (InvalidCastException eInval)
            {
                InvalidCastException ex = (InvalidCastException)eInval;
                returnValue = 0;
                Console.WriteLine("Invalid Type Conversion Error.");
            }
            catch (Exception eSystem)
            {
                Exception ex = eSystem;
                returnValue = 0;
                Console.WriteLine("System Exception:" + ex.Message);
            }
            return returnValue;
        }

		/// <summary>
		/// Reads data file "_fileName" from the assembly.
		/// </summary>
		public static string LoadFromAssembly(string _fileName)
		{
			try
			{
				// The resource name is "Dallatix." plus the bare file name. Any failure, including
				// a missing resource, returns "", the same as an empty resource.
				StreamReader objSR = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dallatix." + _fileName));
                string returnValue = objSR.ReadToEnd();
				objSR.Close();
				return returnValue;
			}
			catch (Exception ex)
			{
				return "";
			}
		}
		
		
		/// <summary>
		/// Loads data file and saves if resource is embedded if file does not exist. Returns string of contents.
		/// </summary>
		public static string LoadDataFile(string _fileName)
		{
			// Defaults: content is filtered, and a missing file is created from the embedded
			// resource.
			return LoadDataFile(_fileName , true);
		}

		/// <summary>
		/// Loads data file and saves if resource is embedded if file does not exist. Returns string of contents.
		/// </summary>
		/// <param name="_fileName"></param>
		/// <param name="filterContent">if false keeps empty lines</param>
		public static string LoadDataFile(string _fileName , bool filterContent)
		{
			// Keeps writing the embedded resource to disk when the file is missing.
			return LoadDataFile(_fileName , filterContent , true);
		}

		/// <summary>
		/// Loads data file and saves if resource is embedded if file does not exist. Returns string of contents.
		/// </summary>
		public static string LoadDataFile(string _fileName, bool filterContent, bool saveEmbeded)
		{
			try
			{
				// For a missing file, the resource looked up is "Dallatix." plus the bare file
				// name, so the folder part of _fileName plays no part in the lookup. The resource
				// text is returned unfiltered even when filterContent is true.
				if (! File.Exists(_fileName))
				{
					string returnValue = LoadFromAssembly(Path.GetFileName(_fileName));
					if (saveEmbeded)
					{
						// WriteFile trims the text before writing it. It writes even when no
						// resource was found and the text is "", which leaves an empty file, and a
						// later call then takes the zero-length branch.
						WriteFile(returnValue , _fileName);
					}
					return returnValue;
				}
				
				FileInfo fi = new FileInfo(_fileName);
				// A zero-length file returns "" without opening a reader.
				if (fi.Length > 0)
				{
                    string returnValue = "";
                    Stream fs = File.Open(_fileName, FileMode.Open);
					// Read as UTF-8. The reader owns fs, so tr.Close also closes the stream.
					TextReader tr = new StreamReader(fs, System.Text.Encoding.UTF8);
					returnValue = "";
					if (filterContent)
					{
						String fileLine;
						String filteredLine;
						// Each line is trimmed, blank lines are dropped, and kept lines are joined
						// with a single "\r", the separator SplitFileRecords splits on. At end of
						// file ReadLine returns null, and null + "" is "", so the last pass adds
						// nothing before the loop ends. Example: "a|b\r\n\r\n  c|d \r\n" becomes
						// "a|b\rc|d".
						do
						{
							fileLine = tr.ReadLine();
							filteredLine = (fileLine) + "";
							filteredLine = filteredLine.Replace("\r\n", "").Trim();
							if (Strings.StrComp(filteredLine , "" , CompareMethod.Binary) != 0)
							{
								returnValue = returnValue + "\r" + filteredLine;
							}
						} while (fileLine != null);
						// Removes the "\r" that was added in front of the first kept line.
						returnValue = returnValue.Trim();
					}
					else
					{
						// Unfiltered mode returns the text as is, including blank lines and the
						// original line endings.
						returnValue = tr.ReadToEnd();
					}
					tr.Close();
					return returnValue;
				}
				else
				{
					return "";
				}
			}
			catch (Exception ex)
			{
				// A read error is shown to the user and reaches the caller as "", the same as an
				// empty file.
				MessageBox.Show("The file could not be read:" + ex.Message);
			}
			return "";
		}

		/// <summary>
		/// Loads data file into string. Removes header lines ("^" lines).
		/// </summary>
		public static string LoadOnlyDataFromFile(string _fileName)
		{
			try
			{
				// A missing file is first created empty, so the read below finds a file and
				// returns "".
				if (! File.Exists(_fileName))
				{
					FileStream fs = File.Create(_fileName);
					fs.Close();
				}
				
				//we open it as we must be sure that the file exists
				TextReader tw = new StreamReader(File.Open(_fileName , FileMode.Open));
				String fileLine;
				String returnValue;
				returnValue = "";
				do
				{
					fileLine = tw.ReadLine();
					if (fileLine != null)
					{
						// Lines starting with "^" are header lines and are skipped, as blank lines are.
						// Unlike in LoadDataFile, lines are kept untrimmed.
						if (fileLine.Length == 0 || FieldIdentifier == fileLine.Substring(0 , 1))
						{
						}
						else
						{
							returnValue = returnValue + "\r" + fileLine;
						}
					}
				} while (fileLine != null);
				// Trim removes the leading "\r". It also removes whitespace at the very start of
				// the first kept line and at the end of the last one.
				returnValue = returnValue.Trim();
				tw.Close();
				return returnValue;
			}
			catch (Exception ex)
			{
				MessageBox.Show("The file could not be read:" + ex.Message);
			}
			return "";
		}
		
		/// <summary>
		/// Splits string of contents into ArrayList using carriage return.
		/// </summary>
        public static ArrayList SplitFileRecords(string _LoadDataFile)
        {
            try
            {
                ArrayList returnValue = new ArrayList();
                // Empty input gives an empty list rather than a list holding one empty string.
                // Example: "a|b\rc|d" gives the two entries "a|b" and "c|d". On an error the
                // message is shown and null is returned.
                if (Strings.StrComp(_LoadDataFile, "", CompareMethod.Binary) != 0)
                {
                    returnValue.AddRange(_LoadDataFile.Split('\r'));
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Splits each row into columns using field delimiter "|". Returns table of split columns.
        /// </summary>
        public static DataTable SplitCells(System.Collections.ArrayList _SplitFileRecords, string[] _ColNames)
        {
            try
            {
                DataTable returnValue = new DataTable();

                int i = 0;
                // GetUpperBound(0) is the last index, so there is one column per name. Each column
                // gets the default string type.
                for (i = 0; i <= _ColNames.GetUpperBound(0); i++)
                {
                    returnValue.Columns.Add().ColumnName = Convert.ToString(_ColNames.GetValue(i));
                }

                int j = 0;
                var _with1 = returnValue;
                for (j = 0; j <= _SplitFileRecords.Count - 1; j++)
                {
                    DataRow row = returnValue.NewRow();
                    // Fields fill the columns in order. Fewer fields leave the remaining columns
                    // at their default value. More fields than columns make the ItemArray
                    // assignment throw, and the whole method then shows the message and returns
                    // null. Example: columns {"Name","Qty"} and the record "Pen|4" give Name "Pen"
                    // and Qty "4".
                    row.ItemArray = Convert.ToString(_SplitFileRecords[j]).Split('|');
                    _with1.Rows.Add(row);
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        public static DataTable SplitCellsWithID(System.Collections.ArrayList _SplitFileRecords, string[] _ColNames)
        {
            try
            {
                DataTable returnValue = new DataTable();

                int i = 0;
                // A leading "ID" column is added, so the table has one column more than _ColNames.
                returnValue.Columns.Add("ID");
                for (i = 0; i <= _ColNames.GetUpperBound(0); i++)
                {
                    returnValue.Columns.Add().ColumnName = Convert.ToString(_ColNames.GetValue(i));
                }

                int j = 0;
                var _with2 = returnValue;
                for (j = 0; j <= _SplitFileRecords.Count - 1; j++)
                {
                    DataRow row = returnValue.NewRow();
                    // The zero-based record index is put in front as an extra first field.
                    // Example: the third record "Pen|4" becomes "2|Pen|4", so its ID is "2".
                    row.ItemArray = Convert.ToString(j.ToString() + "|" + _SplitFileRecords[j]).Split('|');
                    _with2.Rows.Add(row);
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        public static DataTable SplitCellsWithPassedID(System.Collections.ArrayList _SplitFileRecords, string[] _ColNames)
        {
            try
            {
                DataTable returnValue = new DataTable();

                int i = 0;
                // The table gets the same leading "ID" column, but nothing is put in front here.
                // The record's own first field fills ID.
                returnValue.Columns.Add("ID");
                for (i = 0; i <= _ColNames.GetUpperBound(0); i++)
                {
                    returnValue.Columns.Add().ColumnName = Convert.ToString(_ColNames.GetValue(i));
                }

                int j = 0;
                var _with3 = returnValue;
                for (j = 0; j <= _SplitFileRecords.Count - 1; j++)
                {
                    DataRow row = returnValue.NewRow();
                    // Example: columns {"Name","Qty"} and the record "17|Pen|4" give ID "17", Name
                    // "Pen" and Qty "4".
                    row.ItemArray = Convert.ToString(_SplitFileRecords[j]).Split('|');
                    _with3.Rows.Add(row);
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        public static DataTable SplitCellsWithSerialNo(System.Collections.ArrayList _SplitFileRecords, string[] _ColNames)
        {
            try
            {
                DataTable returnValue = new DataTable();

                int i = 0;
                // The leading column here is "SrNo", filled with a one-based counter.
                returnValue.Columns.Add("SrNo");
                for (i = 0; i <= _ColNames.GetUpperBound(0); i++)
                {
                    returnValue.Columns.Add().ColumnName = Convert.ToString(_ColNames.GetValue(i));
                }

                int j = 0;
                var _with4 = returnValue;
                for (j = 0; j <= _SplitFileRecords.Count - 1; j++)
                {
                    DataRow row = returnValue.NewRow();
                    // Numbering starts at 1, unlike the zero-based ID of SplitCellsWithID. The
                    // first record "Pen|4" becomes "1|Pen|4".
                    int rowid = (j + 1);
                    row.ItemArray = Convert.ToString((rowid.ToString() + "|" + _SplitFileRecords[j])).Split('|');
                    _with4.Rows.Add(row);
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        public static string GenerateExceptionInfo(Exception ex)
        {
            // Follows the InnerException chain to its end. Example: "Load failed" wrapping "Parse
            // error" wrapping "Bad char" gives "Load failed -> inner.ex:Parse error ->
            // inner.ex:Bad char".
            Exception innerEx = ex;
            string returnValue = innerEx.Message;
            while (innerEx.InnerException != null)
            {
                returnValue = returnValue + " -> inner.ex:" + innerEx.InnerException.Message;
                innerEx = innerEx.InnerException;
            }
            return returnValue;
        }

        public static object LogWrite(string section, string line, string action)
        {
            // Writes only when one of the two debug flags in InternalFunctions is set. Otherwise
            // the result is null; when the flags are set, it is the boxed bool from AppendFile.
            if ((InternalFunctions.isDebug | InternalFunctions.isDebugVersion))
            {
                // The first call with logging on writes a blank line and a session header line,
                // then sets isLogStarted so later calls skip both. All times are UTC.
                if (!InternalFunctions.isLogStarted)
                {
                    AppendFile("", System.IO.Path.Combine(data_path, "ppclog.txt"), true);
                    AppendFile("-----------------------------== " + DateTime.UtcNow.ToShortDateString() + " " + DateTime.UtcNow.ToLongTimeString() + " log session started ==-----------------------", Path.Combine(data_path, "ppclog.txt"), true);
                    InternalFunctions.isLogStarted = true;
                }
                // Each entry is the time, a tab, then section(line): action. For example, section
                // "Load", line "42" and action "opened" give "Load(42): opened" after the time.
                return AppendFile(DateTime.UtcNow.ToLongTimeString() + "\t" + section + "(" + line + "): " + action, Path.Combine(data_path, "ppclog.txt"), true);
            }
            return null;
        }

        public static void LogClear()
        {
            // Leaves an empty log file. isLogStarted is not reset, so the next LogWrite does not
            // write a session header again.
            WriteFile("", Path.Combine(data_path, "ppclog.txt"));
        }
		
		/// <summary>
		/// Appends string to data file. Returns true or false whether file update succeeded.
		/// </summary>
		public static bool AppendFile(string _txt , string _fileName, bool newline)
		{
			// With newline true a line break follows the text, so successive calls give one entry
			// per line.
			return WriteFile(_txt , _fileName , true, newline);
		}
		
		/// <summary>
		/// Writes passed in string to data file, overwriting any previous contents or creating the file if it doesn't exist.
		/// Returns true or false whether file update succeeded.
		/// </summary>
		public static bool WriteFile(string _txt , string _fileName)
		{
			// Replaces the whole file and adds no trailing line break.
			return WriteFile(_txt , _fileName , false, false);
		}
		
		/// <summary>
		/// Writes passed in string to data file, overwriting any previous contents or creating the file if it doesn't exist.
		/// Returns true or false whether file update succeeded.
		/// </summary>
		public static bool WriteFile(string _txt , string _fileName , bool append, bool newLine)
		{
			try
			{
				//overwrites any previous contents or creates the file if it doesn't exist
				StreamWriter f = new StreamWriter(_fileName , append);
				// Both branches trim the text, so leading and trailing spaces and line breaks of
				// _txt never reach the file. WriteLine then adds one line break. The StreamWriter
				// uses its default UTF-8 encoding.
				if (newLine)
				{
					f.WriteLine(_txt.Trim());
				}
				else
				{
					f.Write(_txt.Trim());
				}
				f.Flush();
				f.Close();
				return true;
			}
			catch (Exception ex)
			{
				// Failures show the message and return false instead of throwing.
				MessageBox.Show(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Appends string to file and returns true or false whether file update succeeded.
		/// </summary>
		public static bool WriteRecord(string _record , string _fileName)
		{
			try
			{
				// Appends one trimmed record per line and creates the file if it does not exist.
				StreamWriter f = new StreamWriter(_fileName , true);
				f.WriteLine(_record.Trim());
				f.Close();
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Overwrites passed in record position with new string and returns true or false whether file update succeeded.
		/// </summary>
		public static bool ReWriteRecord(int _id , string _record , string _fileName)
		{
			try
			{
				//read the data file, split records and fields
                var returnValue = new ArrayList();
				// LoadDataFile filters, so blank lines are dropped and lines trimmed, and _id
				// counts only non-blank lines.
				returnValue = SplitFileRecords(LoadDataFile(_fileName));
				
				//reconstruct the file, while overwriting the record provided
                string fileData = "";
                int i = 0;
                int loopTo = returnValue.Count - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    // The record at _id is replaced, and an empty _record removes that line.
                    // Example: records A,B,C with _id 1 give A,X,C for "X" and A,C for "". An _id
                    // outside the range rewrites the same records.
                    if (i == _id)
                    {
                        if (Strings.StrComp(_record, "", CompareMethod.Binary) == 0)
                        {
                            fileData = fileData + _record;
                        }
                        else
                        {
                            fileData = fileData + "\r\n" + _record;
                        }
                    }
                    else
                    {
                        fileData = fileData + "\r\n" + Convert.ToString(returnValue[i]);
                    }
                }
				// Substring removes only the "\r" of the first "\r\n". The "\n" left behind is
				// removed by the Trim in the write below.
				fileData = fileData.Substring(Math.Min(1 , fileData.Length)); //remove leading carriage return
				
				// The file is overwritten with the records separated by CRLF, plus one trailing
				// line break from WriteLine.
				StreamWriter f = new StreamWriter(_fileName , false);
				f.WriteLine(fileData.Trim());
				f.Close();
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Inserts record at position and returns true or false whether file update succeeded.
		/// </summary>
		public static bool OverWriteRecord(int _id , string _record , string _fileName)
		{
			try
			{
				//read the data file, split records and fields
                var _SplitFileRecords = new ArrayList();
				// Same filtered read as ReWriteRecord, so _id again counts only non-blank, trimmed
				// lines.
				_SplitFileRecords = SplitFileRecords(LoadDataFile(_fileName));
				
                //reconstruct the file, while inserting the record provided
                string fileData = "";
                int i = 0;
                int loopTo = _SplitFileRecords.Count - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    // Nothing is replaced here: _record is placed before the record at _id, which
                    // moves down one place. Example: A,B,C with _id 1 and "X" give A,X,B,C. An
                    // empty _record leaves the order as it was, and an _id outside 0..count-1 adds
                    // nothing, so this cannot append after the last record.
                    if (i == _id)
                    {
                        if (Strings.StrComp(_record, "", CompareMethod.Binary) == 0)
                        {
                            fileData = fileData + _record + "\r\n" + Convert.ToString(_SplitFileRecords[i]);
                        }
                        else
                        {
                            fileData = fileData + "\r\n" + _record + "\r\n" + Convert.ToString(_SplitFileRecords[i]);
                        }
                    }
                    else if (i == (_id + 1))
                    {
                        if (Strings.StrComp(_record, "", CompareMethod.Binary) == 0)
                        {
                            fileData = fileData + "\r\n" + Convert.ToString(_SplitFileRecords[i]);
                        }
                        else
                        {
                            fileData = fileData + "\r\n" + Convert.ToString(_SplitFileRecords[i]);
                        }
                    }
                    else
                    {
                        fileData = fileData + "\r\n" + Convert.ToString(_SplitFileRecords[i]);
                    }
                }

                // This text is written without Trim, so the file starts with the "\n" left by
                // Substring. LoadDataFile's filtering drops it as a blank line on the next read.
                fileData = fileData.Substring(Math.Min(1, fileData.Length)); //remove leading carriage return

                StreamWriter f = new StreamWriter(_fileName, false);
                f.WriteLine(fileData);
                f.Flush();
				f.Close();
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Checks OS and Framework versions.
		/// </summary>
		public static string OSVersionInfo()
		{
			// Environment.Version is the version of the runtime the program runs on.
			return "OSVersion:" + Environment.OSVersion.ToString() + ", Version+" + Environment.Version.ToString();
		}


		public static object GetTipsList(string categoryName)
		{
			return null;
		}

		/// <summary>Copy columns definitions from datatable source to datatable target</summary>
		public static void copyColumnsDefinitions(DataTable target, DataTable source, string[] columnNames)
		{
			// Only name and data type are copied, not constraints, defaults or expressions. A name
			// absent from source leaves column null and makes the Add call throw. A name already
			// present in target throws DuplicateNameException.
			DataColumn column;
			string columnName;
			
			foreach (string columnName_loopVariable in columnNames)
			{
				columnName = columnName_loopVariable;
				column = source.Columns[columnName];
				target.Columns.Add(column.ColumnName, column.DataType);
			}
		}

		/// <summary>Copy columns values from datarow source to datarow target</summary>
		public static void copyColumnsValues(DataRow target, DataRow source, string[] columnNames)
		{
			string columnName;
			
			foreach (string columnName_loopVariable in columnNames)
			{
				columnName = columnName_loopVariable;
				// Values are matched by column name, so the two tables may order their columns
				// differently, but both rows must have every listed column.
				target[columnName] = source[columnName];
			}
		}

		/// <summary>Save dataset table to a file in XML format</summary>
		public static object saveTable(DataSet ds, string tableName, string filename)
		{
			object returnValue = null;
			// Nothing is written when the table is missing. The result is null in every case.
			if (ds.Tables.Contains(tableName))
			{
				int columnsCount = ds.Tables[tableName].Columns.Count;
				string[] columnNames = new string[(columnsCount - 1) + 1];
				int row = 0;
				int column = 0;
				// Creates filename, or overwrites it, and writes UTF-8. The declaration is written
				// as the "xml" processing instruction on the next line.
				XmlTextWriter xmltw = new XmlTextWriter(filename, System.Text.Encoding.UTF8);
				xmltw.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                xmltw.WriteStartElement("table");
                xmltw.WriteAttributeString("tableName", tableName);
                for (column = 0; column <= columnsCount - 1; column++)
                    columnNames[column] = ds.Tables[tableName].Columns[column].ColumnName;

                foreach (DataRow currentRow in ds.Tables[tableName].Rows)
                {
                    xmltw.WriteStartElement("row");
                    // Each row becomes one row element with one attribute per column, named after
                    // the column. Empty or whitespace-only values are left out, DBNull included,
                    // since it converts to "". Other values are written untrimmed. Example: Name
                    // "Pen" and Note "" give a row with only Name="Pen".
                    for (column = 0; column <= columnsCount - 1; column++)
                    {
                        if (currentRow[column].ToString().Trim() != "")
                        {
                            xmltw.WriteAttributeString(columnNames[column], currentRow[column].ToString());
                        }
                    }
                    xmltw.WriteEndElement();
                }
                xmltw.WriteEndElement();
                xmltw.Close();
            }
            return returnValue;
        }

        /// <summary>Creates a deep copy of the passed DataTable</summary>
        public static DataTable copyTable(DataTable table)
        {
            // Clone copies only the schema, and the rows are then added one by one with their
            // values. Every row in the copy has RowState Added, whatever state the original row
            // had.
            DataTable copy = table.Clone();
            foreach (DataRow origRow in table.Rows)
            {
                DataRow row = copy.NewRow();
                row.ItemArray = origRow.ItemArray;
                copy.Rows.Add(row);
            }
            return copy;
        }

		/// <summary>
		/// Static helpers for XML options documents: a root element holds category elements, each
		/// with a name attribute, and those hold named elements whose attributes are the settings.
		/// A two-part path "Category\Tag" picks the category and the element tag. Documents and
		/// nodes are passed by ref, so callers route XmlElement values through XmlNode locals.
		/// </summary>
		public class cXMLOptions
		{
			
			public static bool loadOptions(ref System.Xml.XmlDocument xmldoc, string sPath)
			{
				string sOptionFile = getPath(sPath);
				if (File.Exists(sOptionFile))
				{
					//Load Options
					xmldoc.XmlResolver = null;
					// With XmlResolver null, external resources such as DTDs are not fetched while
					// loading. A missing file returns false and leaves xmldoc as it was. Malformed
					// XML throws from Load, and this method does not catch it.
					xmldoc.Load(sOptionFile);
                    return true;
				}
                return false;
            }
			
			public static object saveOptions(ref System.Xml.XmlDocument xmldoc, string sPath)
			{
				string sOptionFile = getPath(sPath);
				// Overwrites the file beside the assembly. Errors from Save propagate, and the
				// result is always null.
				xmldoc.Save(sOptionFile);
				return null;
			}
			
			public static string getPath(string relPath)
			{
				string sOptionFile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                // Plain concatenation with a backslash: "options.xml" becomes the assembly folder,
                // a backslash, then "options.xml". A relPath with subfolders stays under the
                // assembly folder.
                sOptionFile = sOptionFile + "\\" + relPath;
                return sOptionFile;
			}
			
			public static string getAttrValue(ref System.Xml.XmlNode node, string attrName)
			{
				return getAttrValue(ref node , attrName , "");
			}
			
			public static string getAttrValue(ref System.Xml.XmlNode node, string attrName, string defaultValue)
			{
				try
				{
					// A missing attribute makes Attributes[attrName] null, and the resulting
					// exception is caught, so defaultValue comes back. A null node or a node
					// without attributes gives the same result. Example: name="Logging" with no
					// show attribute returns defaultValue for "show".
					return node.Attributes[attrName].Value;
				}
				catch (Exception ex)
				{
					return defaultValue;
				}
			}
			
			public static bool setAttrValue(ref System.Xml.XmlNode node, string attrName, string attrValue)
			{
				try
				{
					// Only an existing attribute is changed. When it is absent the exception is
					// caught and false returned, and no attribute is created.
					node.Attributes[attrName].Value = attrValue;
				}
				catch (Exception ex)
				{
					return false;
				}
				
				return true;
			}
			
			public static System.Xml.XmlElement getCategoryElement(ref System.Xml.XmlDocument xmldoc, string sCategory)
			{
				XmlNodeList elements;
				XmlElement returnValue;
				XmlNode category;
				int i;
				
				// GetElementsByTagName searches all descendants, not only children of the root.
				// Matching on the name attribute is case-sensitive, the first match in document
				// order wins, and null means no category matched.
				elements = xmldoc.DocumentElement.GetElementsByTagName("category");
				
				for (i = 0; i <= elements.Count - 1; i++)
				{
					category = elements[i];
					if (Strings.StrComp(getAttrValue(ref category , "name") , sCategory , CompareMethod.Binary) == 0)
					{
						returnValue = (XmlElement)elements[i];
						return returnValue;
					}
				}
				return null;
			}
			
			public static System.Xml.XmlElement getSubElement(ref System.Xml.XmlDocument xmldoc, string sCategory, string sSubElementType, string sSubElementName)
			{
				XmlElement category = getCategoryElement(ref xmldoc , sCategory);
				if (!Information.IsNothing(category))
				{
					XmlNodeList subElements;
					XmlNode tip;
					int i;
					// Same descendant search inside the category: tag sSubElementType with an
					// exactly matching name attribute.
					subElements = category.GetElementsByTagName(sSubElementType);
					for (i = 0; i <= subElements.Count - 1; i++)
					{
						tip = subElements[i];
						if (Strings.StrComp(getAttrValue(ref tip , "name") , sSubElementName , CompareMethod.Binary) == 0)
						{
							return (XmlElement)subElements[i];
						}
					}
				}
				return null;
			}
			
			public static string[] parseOptionsPath(string sOptionsPath)
			{
				string[] returnValue;
				// Expects "Category\Tag": "Debug\option" gives {"Debug","option"}. Three or more
				// parts, a blank category or a blank tag throw.
				returnValue = sOptionsPath.Split('\\');
				if (returnValue.Length > 2)
				{
                    throw new Exception("cXMLOptions.parseOptionsPath: Path is too deep");
				}
				if (Strings.StrComp(returnValue[0].Trim() , "" , CompareMethod.Binary) == 0)
				{
                    throw new Exception("cXMLOptions.parseOptionsPath: Undefined category name");
				}
				if (Strings.StrComp(returnValue[1].Trim() , "" , CompareMethod.Binary) == 0)
				{
                    throw new Exception("cXMLOptions.parseOptionsPath: Undefined element name");
				}
				return returnValue;
			}
			
			public static string getValue(ref System.Xml.XmlDocument xmldoc, string sOptionsPath, string sTip, string attributeName)
			{
				string[] options = parseOptionsPath(sOptionsPath);
				// Returns "" both when the element is missing and when the attribute is missing,
				// so a caller sees no difference from an empty value.
				XmlElement tip = getSubElement(ref xmldoc , options[0] , options[1] , sTip);
				if (!Information.IsNothing(tip))
				{
                    // The XmlNode local exists because getAttrValue takes ref XmlNode. Casting
                    // back reassigns the same element.
                    XmlNode subElement = tip;
					string returnValue = cXMLOptions.getAttrValue(ref subElement , attributeName);
					tip = (XmlElement)subElement;
					return returnValue;
				}
				return "";
			}
			
			public static bool setValue(ref System.Xml.XmlDocument xmldoc, string sOptionsPath, string sTip, string attributeName, string sValue)
			{
				string[] options = parseOptionsPath(sOptionsPath);
				XmlElement tip = getSubElement(ref xmldoc , options[0] , options[1] , sTip);
				if (!Information.IsNothing(tip))
				{
					// An existing element only has its attribute value set here. Nothing is saved
					// until saveOptions.
					tip.Attributes[attributeName].Value = sValue;
					return true;
				}
				else
				{
					// A missing category is created with the given name and appended to the root
					// element.
					XmlElement category = getCategoryElement(ref xmldoc , options[0]);
					if (Information.IsNothing(category))
					{
						category = (XmlElement)xmldoc.CreateNode(XmlNodeType.Element , "category" , "");
						category.Attributes.Append((XmlAttribute)xmldoc.CreateNode(XmlNodeType.Attribute , "name" , ""));
						category.Attributes["name"].Value = options[0];
						xmldoc.DocumentElement.AppendChild(category);
					}

                    // The new element has tag options[1], name sTip and attribute attributeName =
                    // sValue. It is appended to the category found again by lookup, existing or
                    // just added. Example: setValue(doc, "Debug\option", "Tracing", "show", "on")
                    // adds an option element name="Tracing" show="on" to the Debug category.
                    XmlNode newTag = xmldoc.CreateNode(XmlNodeType.Element, options[1], "");
                    newTag.Attributes.Append((XmlAttribute)xmldoc.CreateNode(XmlNodeType.Attribute, "name", ""));
                    newTag.Attributes["name"].Value = sTip;
                    newTag.Attributes.Append((XmlAttribute)xmldoc.CreateNode(XmlNodeType.Attribute, attributeName, ""));
                    newTag.Attributes[attributeName].Value = sValue;
                    getCategoryElement(ref xmldoc, options[0]).AppendChild(newTag);
					return true;
				}
			}
		}

		/// <summary>
		/// Holds two tip documents: the embedded defaults and the user's copy loaded from a file.
		/// useDefault chooses which one every member works on, by way of OptionsTipsXML.
		/// </summary>
		public class cTipsOptions
		{
			public enum eFilterType
			{
				include,
				exclude,
				all
			}
			
			/// <summary>
			/// Set by loadOptions when the options file was missing. The constructor reads it to
			/// decide whether to write the file.
			/// </summary>
			private bool emptyDoc;
			protected string sOptionsPath;
			protected System.Xml.XmlDocument objOptionsTipsXML;
            protected System.Xml.XmlDocument objDefOptionsTipsXML;
			public bool useDefault;
			
			private System.Xml.XmlDocument OptionsTipsXML
			{
				get
				{
                    // Loads, saves, lookups and edits all go through this property, so switching
                    // useDefault redirects every one of them.
                    if (useDefault)
                    {
                        return objDefOptionsTipsXML;
                    }
                    else
                    {
                        return objOptionsTipsXML;
                    }
					
				}
			}
			
			protected System.Xml.XmlDocument loadOptions()
			{
                return loadOptions(sOptionsPath);
            }
			
			protected System.Xml.XmlDocument loadOptions(string sPath)
			{
                System.Xml.XmlDocument returnValue = default(System.Xml.XmlDocument);
                // Loads into whichever document is selected. When the file is missing, the
                // defaults are copied in through their XML text, so the user document is a
                // separate copy and not the same object. The result is always null.
                System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
                if (!cXMLOptions.loadOptions(ref optionsDoc, sPath))
                {
                    OptionsTipsXML.LoadXml(objDefOptionsTipsXML.OuterXml);
                    emptyDoc = true;
                }
                else
                {
                    emptyDoc = false;
                }				
				return returnValue;
			}

            public object Reset()
            {
                // Replaces the selected document's content with the embedded defaults and drops
                // in-memory changes. The file changes only when saveOptions is called.
                OptionsTipsXML.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dallatix.tipsOptions.xml"));
                return null;
            }

			public object saveOptions()
			{
                return saveOptions(sOptionsPath);
            }
			
			protected object saveOptions(string sPath)
			{
                var returnValue = default(object);
                System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
                // Writes the selected document to the path, taken relative to the assembly folder.
                cXMLOptions.saveOptions(ref optionsDoc, sPath);
                return returnValue;
            }
			
			public System.Xml.XmlElement getCategoryElement(string sCategory)
			{
				System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
				return cXMLOptions.getCategoryElement(ref optionsDoc , sCategory);
			}

			/// <summary>
            /// Returns tip count with show attribute "on" in the option xml
			/// </summary>
			public int getVisibleTipCount(string sCategory)
			{
				// Counts the tips whose show attribute is exactly "on", or gives -1 when the
				// category is missing.
				return getTipCount(sCategory , "show" , "on" , eFilterType.include);
			}
			
			/// <summary>
			/// Returns tips count with filter combination
			/// </summary>
			protected int getTipCount(string sCategory, string filterAttribute, string filterValue, eFilterType filterType)
			{
				string attrValue;
				XmlElement category;
				
				category = getCategoryElement(sCategory);
				attrValue = "";
				int visibleTipCount = 0;
				if (!Information.IsNothing(category))
				{
					// Counts elements tagged "tip" anywhere under the category. Example with tips
					// show="on", show="off" and one without show: include "on" gives 1, exclude
					// "on" gives 2 (the missing attribute compares as ""), all gives 3.
					foreach (XmlElement tip in category.GetElementsByTagName("tip"))
					{
						if (filterType == eFilterType.all)
						{
							visibleTipCount = visibleTipCount + 1;
						}
						else
						{
							XmlNode tip_ = tip;
							attrValue = cXMLOptions.getAttrValue(ref tip_ , filterAttribute);
							switch (filterType)
							{
								case eFilterType.include:
									if (Strings.StrComp(attrValue , filterValue , CompareMethod.Binary) != 0)
									{
										// continue inside the switch moves to the next tip and
										// skips the increment.
										continue;
									}
									visibleTipCount = visibleTipCount + 1;
									break;
								case eFilterType.exclude:
									if (Strings.StrComp(attrValue , filterValue , CompareMethod.Binary) != 0)
									{
										visibleTipCount = visibleTipCount + 1;
									}
									break;
							}
						}
					}
				}
				else
				{
					// -1 separates a missing category from a category that has no matching tip.
					return -1;
				}
				return visibleTipCount;
			}
			
			public System.Xml.XmlElement getTipElement(string sCategory, string sTip)
			{
                System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
                XmlElement tipElement = cXMLOptions.getSubElement(ref optionsDoc, sCategory, "tip", sTip);
                // When the user document lacks the tip, it is read from the defaults with
                // useDefault briefly true. useDefault is set back to false before setValue, so the
                // default "show" value is written into the user document, creating category and
                // tip there. The new element is then fetched from the user document. Only the
                // "show" attribute is carried over.
                if (tipElement == null & !useDefault)
                {
                    useDefault = true;
                    optionsDoc = OptionsTipsXML;
                    tipElement = cXMLOptions.getSubElement(ref optionsDoc, sCategory, "tip", sTip);
                    useDefault = false;
                    setValue(sCategory, sTip, "show", tipElement.GetAttribute("show"));
                    optionsDoc = OptionsTipsXML;
                    tipElement = cXMLOptions.getSubElement(ref optionsDoc, sCategory, "tip", sTip);
                }
                return tipElement;	
			}
			
			public string getValue(string sCategory, string sTip, string attributeName)
			{
				System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
				// Adds "\tip" so that parseOptionsPath gets the category and the tag "tip".
				return cXMLOptions.getValue(ref optionsDoc , sCategory + "\\tip" , sTip , attributeName);
			}
			
			public bool setValue(string sCategory, string sTip, string attributeName, string sValue)
			{
				System.Xml.XmlDocument optionsDoc = OptionsTipsXML;
				return cXMLOptions.setValue(ref optionsDoc , sCategory + "\\tip" , sTip , attributeName , sValue);
			}

 
			public cTipsOptions(string sOptionsPathValue)
			{
				useDefault = false;

                // The defaults must be loaded before loadOptions, because a missing file is filled
                // from their XML.
                objDefOptionsTipsXML = new System.Xml.XmlDocument();
                objDefOptionsTipsXML.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("Dallatix.tipsOptions.xml"));
                objOptionsTipsXML = new System.Xml.XmlDocument();
				sOptionsPath = sOptionsPathValue;
				loadOptions();
				
				// When the file was missing, the copied defaults are written out so the file
				// exists on the next start.
				if (emptyDoc)
				{
					saveOptions();
				}
			}
		}

		/// <summary>
		/// Shows one tip in a modal frmTip and records whether it should appear again. The options
		/// element tipXE supplies the tip name, its category (through the parent element) and the
		/// show flag. The text comes from a separate content document, found by the same category
		/// and name. All work happens in the constructor; Dispose then releases the form.
		/// </summary>
		public class cTip : IDisposable
		{
			protected System.Xml.XmlDocument xdTipContent;
			protected System.Xml.XmlElement xeTip;
			protected frmTip TipForm;
			protected string content;
			protected string showAttrValue;
			protected ContentAlignment textalign;
			
			protected virtual void loadTip(ref System.Xml.XmlElement tipXE, System.Xml.XmlDocument tipsContentXD)
			{
				this.xeTip = tipXE;
				xdTipContent = tipsContentXD;
				string tip, category;
                XmlNode xt = xeTip;
                // getAttrValue takes ref XmlNode, so the element goes through the local xt and is
                // cast back. It stays the same object.
                string xtStr = cXMLOptions.getAttrValue(ref xt, "name");
                xeTip = (XmlElement)xt;
                tip = xtStr;
                // The category name comes from the tip element's parent, so tipXE must sit
                // directly inside its category element.
                xt = this.xeTip.ParentNode;
                category = cXMLOptions.getAttrValue(ref xt, "name");
                xt = xeTip;
                // A tip without a show attribute counts as "off".
                showAttrValue = cXMLOptions.getAttrValue(ref xt, "show", "off");
                xeTip = (XmlElement)xt;
                // The two-character sequence backslash-n in the content text becomes a line feed,
                // so "One\nTwo" shows on two lines. The tip must exist in the content document
                // under the same category and name.
                content = cXMLOptions.getSubElement(ref tipsContentXD, category, "tip", tip).InnerText.Replace("\\n", Convert.ToChar(10).ToString());
				
			}
			
			protected virtual void prepareForm()
			{
				TipForm = new frmTip();
				var _with5 = TipForm;
				_with5.Label1.TextAlign = textalign;
				_with5.Label1.Text = content;
                // CompareMethod.Text makes this case-insensitive, so "On" also ticks the box.
                if (Strings.StrComp(showAttrValue, "on", CompareMethod.Text) == 0)
                {
                    _with5.cbRepeatAgain.Checked = true;
                }
                else
                {
                    _with5.cbRepeatAgain.Checked = false;
                }

            }

            /// <summary>
            /// Leaves everything unset. cWarning uses it and then loads and shows the form itself.
            /// </summary>
            protected cTip()
            {
                // Nothing
            }
            public cTip(ref XmlElement tipXE, XmlDocument tipsContentXD)
                : this(ref tipXE, tipsContentXD, ContentAlignment.TopCenter)
            {
                // Nothing
            }

			/// <summary>
			/// ShowDialog blocks until the form closes. The checkbox state is then written into
			/// tipXE's show attribute in memory. setAttrValue changes only an existing attribute,
			/// and the file changes only when the options owner saves.
			/// </summary>
			public cTip(ref System.Xml.XmlElement tipXE, System.Xml.XmlDocument tipsContentXD, ContentAlignment textalign)
			{
				this.textalign = textalign;
				loadTip(ref tipXE, tipsContentXD);
				prepareForm();
				TipForm.ShowDialog();
                XmlNode xt;
                if (TipForm.cbRepeatAgain.Checked)
                {
                    xt = tipXE;
                    cXMLOptions.setAttrValue(ref xt, "show", "on");
                    tipXE = (XmlElement)xt;
                }
                else
                {
                    xt = tipXE;
                    cXMLOptions.setAttrValue(ref xt, "show", "off");
                    tipXE = (XmlElement)xt;
                }
            }

							
			#region IDisposable Members

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Nothing is done
				}
                // Disposes the form whatever the disposing flag is.
                TipForm.Dispose();
            }
			#endregion
		}

		/// <summary>
		/// Displays like cTip but hides the "show again" box and writes nothing back, so tipXE's
		/// show attribute stays as it was.
		/// </summary>
		public class cWarning : cTip
		{
			
			/// <summary>
			/// Runs after the protected parameterless base constructor, then performs the load,
			/// prepare and show steps itself.
			/// </summary>
			public cWarning(ref System.Xml.XmlElement tipXE, System.Xml.XmlDocument tipsContentXD, System.Drawing.ContentAlignment textalign)
			{
				this.textalign = textalign;
				loadTip(ref tipXE, tipsContentXD);
				prepareForm();
				TipForm.cbRepeatAgain.Visible = false;
				TipForm.ShowDialog();
			}
		}

        /// <summary>
        /// Application options
        /// </summary>
		public class cAppOptions
		{
			/// <summary>
			/// Set when the options file was missing and defaultXML was loaded instead. The
			/// constructor then saves the file.
			/// </summary>
			private bool emptyDoc;
			protected string sOptionsPath;
			protected System.Xml.XmlDocument objOptionsXML;
			protected string defaultXML;

			/// <summary>
			/// Load options from file
			/// </summary>
			protected void loadOptions()
			{
				loadOptions(sOptionsPath);
			}
			
			/// <summary>
			/// Loads options into XML document
			/// </summary>
			protected void loadOptions(string sPath)
			{
				// A missing file loads defaultXML instead. A malformed file throws from
				// cXMLOptions.loadOptions and is not caught here.
				if (!cXMLOptions.loadOptions(ref objOptionsXML , sPath))
                {
                    objOptionsXML.LoadXml(defaultXML);
                    emptyDoc = true;
                }
                else
                {
                    emptyDoc = false;
                }
            }

			/// <summary>
			/// Saves options XML to file
			/// </summary>
			public void saveOptions()
			{
                saveOptions(sOptionsPath);
            }

			protected void saveOptions(string sPath)
			{
				cXMLOptions.saveOptions(ref objOptionsXML , sPath);
			}


            public string getValue(string sCategory, string sOption, string attributeName)
			{
				// Settings live on "option" elements. On a freshly created file getValue("Debug",
				// "Logging", "show") gives "off".
				return cXMLOptions.getValue(ref objOptionsXML , sCategory + "\\option" , sOption , attributeName);
			}
			
			public bool setValue(string sCategory, string sOption, string attributeName, string sValue)
			{
				// Example: setValue("Debug", "Tracing", "show", "on") adds a new option element to
				// the Debug category. Changes stay in memory until saveOptions.
				return cXMLOptions.setValue(ref objOptionsXML , sCategory + "\\option" , sOption , attributeName , sValue);
			}
			
			/// <summary>
			/// Initializes the Options Manager object
			/// </summary>
			/// <param name="sOptionsPathValue">Path where the options xml file is located</param>
			public cAppOptions(string sOptionsPathValue)
			{
				// Must be assigned before loadOptions, whose fallback reads it.
				defaultXML = "<root>" + "<category name=\"Debug\">" + "<option name=\"Logging\" show=\"off\">" + "</option>" + "<option name=\"Licensing\" version=\"1\">" + "</option>" + "</category>" + "</root>";
                objOptionsXML = new XmlDocument();
                sOptionsPath = sOptionsPathValue;
                loadOptions();
				
				if (emptyDoc)
				{
					saveOptions();
				}
			}
		}

        /// <summary>
        /// Marks the selected TreeView node by putting "*" in front of its text, and restores the
        /// previous node's text from its Tag, so every node's Tag must hold its plain text. The
        /// tree's AfterSelect is passed on through this object's own AfterSelect event.
        /// suppressAfterSelect silences that event, but the marking still happens.
        /// </summary>
        public class mTree : IDisposable
        {

            public delegate void AfterSelectEventHandler(object sender, TreeViewEventArgs e);
            private AfterSelectEventHandler AfterSelectEvent;

            #region IDisposable Members

            private bool disposed = false;

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if (!disposed)
				{
					if (disposing)
					{
						// Detaches both handlers from the tree. The disposed flag makes a second
						// Dispose do nothing.
						this.treeControl.AfterSelect -= mAfterSelect;
                        this.treeControl.LostFocus -= mLostFocus;
					}
				}
				disposed = true;
			}

			#endregion

            public bool suppressAfterSelect = false;
            public event AfterSelectEventHandler AfterSelect
            {
                add { AfterSelectEvent += value; }
                remove { AfterSelectEvent -= value; }
            }

            TreeView treeControl;
            string selectedItemFormat = "*"; // This charater will be added at the begining of selected item
            TreeNode prevSelected = null;
            TreeNode curSelected = null;

            public mTree(TreeView treeObj)
            {
                treeControl = treeObj;
                treeControl.AfterSelect += new TreeViewEventHandler(mAfterSelect);
                treeControl.LostFocus += new EventHandler(mLostFocus);
            }

            void mAfterSelect(object sender, TreeViewEventArgs e) {
                // The previous node is restored before subscribers run, and the new node is marked
                // after them, so handlers see its plain text. Example with Tags "Home" and
                // "Files": selecting Home shows "*Home"; then selecting Files turns Home back to
                // "Home" and shows "*Files".
                if (prevSelected != null)
                {
                    applyDeselect(prevSelected);
                }
                if (!suppressAfterSelect)
                    if (AfterSelectEvent != null)
                        AfterSelectEvent(sender, e);
                prevSelected = e.Node;
                applySelect(prevSelected);
            }

            void mLostFocus(object sender, EventArgs e)
            {
                // When the tree loses focus, the selected node is kept as the previous one, so the
                // next selection restores its text.
                prevSelected = treeControl.SelectedNode;
            }

            protected virtual void applySelect(TreeNode node)
            {
                node.Text = selectedItemFormat + node.Text;
            }

            protected virtual void applyDeselect(TreeNode node)
            {
                // The text comes only from Tag. A null Tag converts to "" and leaves the node
                // without text.
                node.Text = Convert.ToString(node.Tag);
            }

        }

        /// <summary>
        /// Lays a TextBox over a ComboBox so that typing goes into the text box. Text that exactly
        /// matches an item selects that item and raises TextStateChanged(true); otherwise
        /// TextStateChanged(false) is raised. Up, Down, Home and End in the text box move the combo
        /// selection, whose SelectedIndexChanged handler copies the item text back. suppressEvents
        /// turns all of this off.
        /// </summary>
        public class mComboBox : IDisposable
        {
            public enum eItemType
            {
                DisplayMember,
                ValueMember
            }

            public delegate string delegateGetItemValue(object item, string itemNmae);
            /// <summary>
            /// For a data-bound combo box: returns an item's text for a member name. When it is set
            /// together with a DataSource, matching uses it instead of comparing items directly.
            /// </summary>
            public delegateGetItemValue getItemValue;
            public delegate void ComboBoxSelectedIndexChangedEventHandler();
            private ComboBoxSelectedIndexChangedEventHandler ComboBoxSelectedIndexChangedEvent;
            public delegate void TextBoxKeyUpEventHandler();
            private TextBoxKeyUpEventHandler TextBoxKeyUpEvent;
            public delegate void TextStateChangedEventHandler(bool existInList);
            private TextStateChangedEventHandler TextStateChangedEvent;
            private System.Windows.Forms.TextBox _mTextBox;

            #region IDisposable Members

            private bool disposed = false;

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				if (!disposed)
				{
					if (disposing)
					{
						this.mmComboBox.SelectedIndexChanged -= ComboBox_SelectedIndexChanged;
						this.mTextBox.KeyUp -= TextBox_KeyUp;
                        // The text box was added to the combo box's parent, so it is removed from
                        // there before it is disposed.
                        this.mTextBox.Parent.Controls.Remove(this.mTextBox);
                        this.mTextBox.Dispose();
                        this.mTextBox = null;
					}
				}
				disposed = true;
			}

			#endregion

            private ComboBox mmComboBox;
            private string prevText = "";


            public event TextStateChangedEventHandler TextStateChanged
            {
                add { TextStateChangedEvent += value; }
                remove { TextStateChangedEvent -= value; }
            }
            public event ComboBoxSelectedIndexChangedEventHandler ComboBoxSelectedIndexChanged
            {
                add { ComboBoxSelectedIndexChangedEvent += value; }
                remove { ComboBoxSelectedIndexChangedEvent -= value; }
            }
            public event TextBoxKeyUpEventHandler TextBoxKeyUp
            {
                add { TextBoxKeyUpEvent += value; }
                remove { TextBoxKeyUpEvent -= value; }
            }


            public virtual System.Windows.Forms.TextBox mTextBox
            {
                get
                {
                    return this._mTextBox;
                }

                // Synchronized makes the setter lock on this instance while it runs.
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]set
                {
                    this._mTextBox = value;
                }
            }

            private System.EventHandler mCustomCBox_IndexChanged;
            public bool suppressEvents = false;

            public string Text
            {
                get { return mTextBox.Text; }
                // Setting Text from code also runs the matching in textChanged, unless
                // suppressEvents is set.
                set { mTextBox.Text = value; if (!suppressEvents) textChanged(); }
            }

            public mComboBox(ComboBox comboboxObj)
            {
                mmComboBox = comboboxObj;
                // Create text box
                mTextBox = new TextBox();
                mTextBox.Location = comboboxObj.Location;
                // Placed at the combo box's location and 14 pixels narrower, so the right-hand
                // part of the combo box stays uncovered.
                mTextBox.Size = new Size(comboboxObj.Width - 14, comboboxObj.Height);
                mTextBox.Text = "";
                // Add text box and set passed combobox behind it
                mmComboBox.Parent.Controls.Add(mTextBox);
                // Puts the text box above the combo box in z-order so it receives the typing.
                mTextBox.BringToFront();

                // Bind events
                mmComboBox.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
                mTextBox.KeyUp += new KeyEventHandler(TextBox_KeyUp);                
            }

            private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
            {
                if (suppressEvents)
                {
                    return;
                }
                // Only a real selection copies its text. With SelectedIndex -1 the text box is
                // left alone.
                if (mmComboBox.SelectedIndex >= 0)
                    Text = mmComboBox.Text;
                if (ComboBoxSelectedIndexChangedEvent != null)
                    ComboBoxSelectedIndexChangedEvent();
            }

            private void TextBox_KeyUp(object sender, KeyEventArgs e)
            {
                if (suppressEvents)
                {
                    return;
                }
                // Key codes 38, 40, 36 and 35 are Up, Down, Home and End. Up from index -1 gives 0
                // and stops at 0; Down stops at the last item. Any other key runs the matching and
                // then raises TextBoxKeyUp.
                switch (e.KeyValue)
                {
                    case 38: // up
                        mmComboBox.SelectedIndex = Math.Max(0, mmComboBox.SelectedIndex - 1);
                        e.Handled = true;
                        break;
                    case 40: // down
                        mmComboBox.SelectedIndex = Math.Min(mmComboBox.Items.Count - 1, mmComboBox.SelectedIndex + 1);
                        e.Handled = true;
                        break;
                    case 36: // home
                        mmComboBox.SelectedIndex = 0;
                        e.Handled = true;
                        break;
                    case 35: // end
                        mmComboBox.SelectedIndex = mmComboBox.Items.Count - 1;
                        e.Handled = true;
                        break;
                    default:
                        textChanged();
                        if (TextBoxKeyUpEvent != null)
                            TextBoxKeyUpEvent();
                        break;
                }
            }

            private void textChanged()
            {
                int index;
                string txtBoxText;

                txtBoxText = mTextBox.Text;

                // Empty text and text equal to the last text checked return early without raising
                // an event. prevText is updated only after both checks pass.
                if (Strings.StrComp(txtBoxText, "", CompareMethod.Binary) == 0)
                {
                    return;
                }
                if (Strings.StrComp(txtBoxText, prevText, CompareMethod.Binary) == 0)
                {
                    return;
                }
                prevText = txtBoxText;

                for (index = 0; index <= mmComboBox.Items.Count - 1; index++)
                {
                    // Bound case: the item's display text comes from getItemValue, and continue
                    // skips the direct comparison below.
                    if (mmComboBox.DataSource != null && getItemValue != null)
                    {
                        if (Strings.StrComp(getItemValue(mmComboBox.Items[index], mmComboBox.DisplayMember), txtBoxText, CompareMethod.Binary) == 0)
                        {
                            mmComboBox.SelectedIndex = index;
                            if (TextStateChangedEvent != null)
                                TextStateChangedEvent(true);
                            return;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    // if text equals to items text:
                    if (Microsoft.VisualBasic.CompilerServices.ObjectType.ObjTst(mmComboBox.Items[index], txtBoxText, false) == 0)
                    {
                        mmComboBox.SelectedIndex = index;
                        if (TextStateChangedEvent != null)
                            TextStateChangedEvent(true);
                        return;
                    }
                }
                // else
                {
                    // Reached only when no item matched the text.
                    if (TextStateChangedEvent != null)
                        TextStateChangedEvent(false);
                }
            }


        }

        /// <summary>
        /// Takes an existing inner panel away from its parent, puts it at the top-left of the host
        /// panel and gives this object the inner panel's height. createBaseControls passes the host
        /// panel to initScroll.
        /// </summary>
        public class mScrollPanel : scrollPanelAddon
        {
            public mScrollPanel(Panel hostPanel, Panel innerPanel)
                : base(hostPanel)
            {
                this.panelInner = innerPanel;
                // The inner panel must already have a parent, since it is removed from that parent
                // first.
                this.panelInner.Parent.Controls.Remove(this.panelInner);
                hostPanel.Controls.Add(this.panelInner);
                panelInner.Top = 0;
                panelInner.Left = 0;
                this.Height = panelInner.Height;
            }

            protected override void createBaseControls(Panel hostpanel)
            {
                this.initScroll(hostpanel);
            }

            void disposeControl(Control controlObj)
            {
                // Walks a copy, because the recursive call removes controls from the collection
                // being iterated. Children that have children of their own are handled
                // depth-first. Children without any are disposed along with their parent by
                // Control.Dispose.
                foreach (Control c in new ArrayList(controlObj.Controls))
                {
                    if (c.Controls.Count > 0)
                        disposeControl(c);
                }
                // controlObj must have a parent at this point.
                controlObj.Parent.Controls.Remove(controlObj);
                controlObj.Dispose();
            }

            protected override void disposeInnerControls()
            {
                // Disposes every direct child of the inner panel and leaves panelInner itself in
                // place for new content.
                foreach (Control c in new ArrayList(panelInner.Controls))
                {
                    disposeControl(c);
                }
            }

        }
	}
}
