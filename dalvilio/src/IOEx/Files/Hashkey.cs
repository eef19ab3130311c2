/*
 * Computes a file's MD5 digest as a lowercase hex string without separators and compares it with
 * an expected value. Check calls Calculate, which confirms the file exists before CalculateMD5
 * reads it. Each method logs through NLog and turns exceptions into an empty string or false
 * rather than throwing.
 */
using NLog;
using System;
using System.IO;
using System.Security.Cryptography;

namespace dalvilio.IOEx.Files
{
    public class Hashkey
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        public static string Calculate(string pstrPath)
        {
            try
            {
                logger.Trace("Hashkey für Datei berechnenen: {0}", pstrPath);
                if (File.Exists(pstrPath))
                {
                    logger.Trace("Datei ist vorhanden");
                    return CalculateMD5(pstrPath);
                }
                logger.Info("Datei konnte nicht gefunden werden {0}", pstrPath);
                // A missing file yields the same empty string as a read failure, so callers cannot
                // tell the two apart.
                return string.Empty;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler beim errechnen von Hash für Datei.", ex);
                return string.Empty;
            }
        }

        public static string CalculateMD5(string pstrPath)
        {
            string hash = string.Empty;
            try
            {
                using (FileStream fileStream = File.OpenRead(pstrPath))
                {
                    using (MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider())
                    {
                        // BitConverter gives uppercase pairs joined by dashes, e.g. bytes 0xD4
                        // 0x1D become "D4-1D", then "d41d" after removing dashes and lowering.
                        hash = BitConverter.ToString(cryptoServiceProvider.ComputeHash(fileStream)).Replace("-", "").ToLower();
                        cryptoServiceProvider.Clear();
                        cryptoServiceProvider.Dispose();
                        logger.Trace("Hash berechnet und Stream geschlossen");
                    }
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler beim errechnen von Hash für Datei.", ex);
            }
            // If opening or reading failed, hash is still empty here and that empty string is
            // returned.
            logger.Trace("Hash wurde erstellt: {0}", hash);
            return hash;
        }

        public static bool Check(string pstrPath, string pstrHash)
        {
            try
            {
                logger.Trace("Vergleichen der Hashkeys von Datei {0}", pstrPath);
                logger.Trace("Übergebener Hash : {0}", pstrHash);
                // A null or empty expected hash counts as a match without reading the file.
                if (string.IsNullOrEmpty(pstrHash))
                    return true;
                string calculated = Calculate(pstrPath);
                logger.Trace("errechneter Hash : {0}", calculated);
                // String equality is case-sensitive, so the expected hash must be lowercase to
                // match.
                return calculated == pstrHash;
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler beim Vergleichen eines Hashes.", ex);
                return false;
            }
        }
    }
}
