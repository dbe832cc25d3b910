/*
 * Keeps user preferences as one string of upper-cased <TAG>value</TAG> lines appended after an XML
 * declaration, and edits it by plain text search rather than with an XML parser.
 * UpdateUserPreferences adds or replaces a field, GetUserPerferences reads one,
 * ClearUnusedSettings drops empty fields, and LoadSettingsFile and SaveSettingsFile replace or
 * write the whole string. Tag names are upper-cased on every access, so callers may pass them in
 * any case.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;



namespace ZalleDor
{
    public class UserPreferencesGeneric
    {
        public string preferenceData
            = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        /// <summary>
        /// Counts consecutive failed save attempts across the recursive retries in
        /// SaveSettingsFile.
        /// </summary>
        private int iterationcounter = 0;

        public void UpdateUserPreferences(string FieldToUpdate, string ValueToUpdate)
        {
            if (FieldToUpdate.Length > 0)
            {
                FieldToUpdate = FieldToUpdate.ToUpper();
                int pos = -1;
                int endpos = -1;
                // Only the first opening tag is used; a field not yet present is appended on its
                // own line, the layout ClearUnusedSettings relies on.
                pos = preferenceData.IndexOf("<" + FieldToUpdate + ">");
                
                // This must be a new field
                if ((pos == -1) && (FieldToUpdate.Length > 0))
                    preferenceData = preferenceData + "\r\n<" + FieldToUpdate + ">" + ValueToUpdate + "</" + FieldToUpdate + ">";
                else
                {
                    // Example: with "<SIZE>10</SIZE>", pos moves past "<SIZE>" to the value,
                    // endpos finds the first "</SIZE>" after it, and updating with "12" gives
                    // "<SIZE>12</SIZE>".
                    pos = pos + FieldToUpdate.Length + 2;
                    endpos = preferenceData.IndexOf("</" + FieldToUpdate + ">", pos);
                    string str2 = preferenceData.Substring(endpos);
                    preferenceData = preferenceData.Substring(0, pos) + ValueToUpdate + str2;
                }
            }


        }

        public string GetUserPerferences(string fieldtag)
        {
            fieldtag = fieldtag.ToUpper();

            string prefix = "<" + fieldtag + ">";
            string suffix = "</" + fieldtag + ">";

            // Uses the first occurrence of each tag; an empty field and a missing closing tag both
            // return an empty string.
            int pos1 = preferenceData.IndexOf(prefix) + prefix.Length;
            int pos2 = preferenceData.IndexOf(suffix);

            if ((pos1 > -1) && (pos2 > -1))
            {

                return preferenceData.Substring
                            (pos1, pos2 - pos1);
            }
            else
                return "";
        }

        public void ClearUnusedSettings()
        {
            // Find each field tag that has nothing between it and next tag   <TAGNAME></TAGNAME>, then remove
            int tagpos = -1;
            int tagpos2 = 0;
            int endtagpos = -1;
            int findStartTagPos = 0;
            string tagname = "";
            string endtagname = "";

            bool finished = false;
            // Each pass finds the next line starting with a tag, reads the name up to ">" and
            // finds its closing tag; an empty field is cut out along with its leading line break
            // and the scan resumes at the same position. Example: "\r\n<A></A>\r\n<B>x</B>" loses
            // the A line and keeps B. The declaration at the start has no line break before it, so
            // it is never examined.
            while(!finished)
            {
                if (tagpos > preferenceData.Length || tagpos2 > preferenceData.Length)
                {
                    finished = true;
                    return;
                }

                tagpos = preferenceData.IndexOf("\r\n<", findStartTagPos);
                if (tagpos == -1)
                {
                    finished = true;
                    return;
                }
                tagpos2 = preferenceData.IndexOf(">",tagpos);
                tagname = preferenceData.Substring(tagpos+3, tagpos2 - (tagpos + 3));
                endtagname = "</" + tagname + ">";
                endtagpos = preferenceData.IndexOf(endtagname, tagpos2);
                findStartTagPos = endtagpos + endtagname.Length;
                // A difference of 1 means the closing tag follows the opening ">" directly;
                // otherwise the scan continues after the closing tag.
                if (endtagpos - tagpos2 == 1)
                {
                    string s2 = preferenceData.Substring(endtagpos + endtagname.Length);
                    preferenceData = preferenceData.Substring(0, tagpos) + s2;
                    findStartTagPos = tagpos;
                }
                    
            
            }
            
        }


        /// <summary>
        /// The file's whole text replaces preferenceData; if the file is missing or cannot be read,
        /// the current data stays and any error is shown in a message box.
        /// </summary>
        public void LoadSettingsFile(string filePath)
        {
            if (ApplicationPath.FileExists(filePath))
            {
                try
                {
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        try
                        {
                            preferenceData = sr.ReadToEnd();
                            sr.Close();
                            sr.Dispose();
                        }
                        catch(Exception io)
                        {
                            sr.Close();
                            sr.Dispose();
                            MessageBox.Show(io.Message + "\r\n\r\nError reading settings file from: " + filePath);
                        }
                    }
                }
                catch (Exception IO)
                {
                    MessageBox.Show(IO.Message + "\r\n\r\nError reading settings file from: " + filePath);

                }
            }

        }

        /// <summary>
        /// Overwrites the file with the current string. An error while writing is reported once,
        /// while an error opening the file is retried recursively every 500 ms; after the sixth
        /// failed attempt the user may choose Retry, which starts a fresh round because the counter
        /// was reset.
        /// </summary>
        public void SaveSettingsFile(string filePath)
        {
            try
            {
                
                using (StreamWriter sr = new StreamWriter(filePath))
                {
                    try
                    {
                        sr.Write(preferenceData);
                        sr.Close();
                        sr.Dispose();
                    }
                    catch (Exception io)
                    {
                        sr.Close();
                        sr.Dispose();
                        MessageBox.Show(io.Message + "\r\n\r\nError saving settings file to: " + filePath);
                    }

                }
                // A save that gets through gives the next failing save its six attempts again.
                iterationcounter = 0;
            }
            catch (Exception IO)
            {
                iterationcounter++;

                if (iterationcounter < 6)
                {
                    // Sleeps on the calling thread, so the five retries block it for about 2.5
                    // seconds.
                    Thread.Sleep(500);
                    SaveSettingsFile(filePath);
                }
                else
                {
                    iterationcounter = 0;
                    if (MessageBox.Show(IO.Message + "\r\n\r\nError saving settings file to: " + filePath + "\r\n\r\nWould you like to try again?", "Error Saving File", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1) == DialogResult.Retry)
                        SaveSettingsFile(filePath);
                }

            }

        }

        
    }
}
