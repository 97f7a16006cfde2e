/*
 * Decodes a pump status string into named text fields and checks its integrity with a 16-bit CRC.
 * The decoder walks the string once with a single index, skipping a fixed five-character prefix,
 * splitting twelve fields on '^' and taking a thirteenth up to '|'. The CRC check treats the text
 * from index 1 up to the first '|' as the message, reads the next four characters as a hexadecimal
 * CRC, and compares it with one computed through the lookup table. CRC_CCITT_TABLE must be called
 * on an instance before Check_CRC_Error or CRC_CCITT, since both read CRCTABLE, which starts as
 * all zeros.
 */
using System;

namespace CalteTix
{
    public class PUMP_IO
    {
        /// <summary>
        /// Item is shared by all thirteen blocks, so each block resumes where the previous one
        /// stopped and the fields are purely positional. A null input throws on Length, and a short
        /// input leaves every field it never reaches as an empty string, never null. Example: a
        /// prefix followed by "S1^^M" gives Serial_Number "S1", Alarm_Notification "" and INF_Mode
        /// "M".
        /// </summary>
        public PUMP_INF Decoder_Pump_INF_Message(string DATA_Pump_str)
        {
            PUMP_INF Pump_Message = new PUMP_INF();
            // Reading starts at index 5, so characters 0 through 4 are skipped and never checked.
            int Item = 5;
            {
                bool Reading = true;
                string MESSAGE = "";
                // Stops at the first '^' or at the end of the string; the '^' is consumed because
                // Item is incremented after it, so the next block starts on the following
                // character.
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.Serial_Number = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                // If the string already ended inside an earlier field, this loop does not run and
                // the field is stored as an empty string.
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.Alarm_Notification = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_Mode = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                // Rate, volume and pressure values are stored as raw text beside their units; no
                // number parsing is done here.
                Pump_Message.INF_Rate_Value = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_Rate_Unit = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.Drug_Name = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_VI_Value = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_VI_Unit = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_Pressure_Value = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.INF_Pressure_Unit = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                // Remaining time is likewise kept as raw text.
                Pump_Message.INF_Time_Remain = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "^") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                    }
                    Item += 1;
                }

                Pump_Message.Log_Type = MESSAGE;
            }

            {
                bool Reading = true;
                string MESSAGE = "";
                while (Reading && Item < DATA_Pump_str.Length)
                {
                    // The last field ends at '|' rather than '^', so any '^' inside it stays in
                    // Latest_Log_Entry, and text after the '|' is not decoded.
                    if (string.Compare(DATA_Pump_str[Item].ToString(), "|") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MESSAGE = MESSAGE + DATA_Pump_str[Item];
                        // Item advances only for non-'|' characters, so it stops on the '|';
                        // without this increment the loop would never end.
                        Item += 1;
                    }
                }

                Pump_Message.Latest_Log_Entry = MESSAGE;
            }

            // PUMP_INF is a struct, so the caller receives its own copy.
            return Pump_Message;
        }

        /// <summary>
        /// Holds each decoded field as text in message order; a default instance has null fields,
        /// but Decoder_Pump_INF_Message assigns all of them.
        /// </summary>
        public struct PUMP_INF
        {
            public string Serial_Number;
            public string Alarm_Notification;
            public string INF_Mode;
            public string INF_Rate_Value;
            public string INF_Rate_Unit;
            public string Drug_Name;
            public string INF_VI_Value;
            public string INF_VI_Unit;
            public string INF_Pressure_Value;
            public string INF_Pressure_Unit;
            public string INF_Time_Remain;
            public string Log_Type;
            public string Latest_Log_Entry;
        }

        /// <summary>
        /// Returns true when the input is malformed or its CRC does not match, and false only when
        /// the four hex characters after '|' equal the CRC of characters 1 up to the '|'. Character
        /// 0 is left out of the checksum, and anything after the four CRC digits is ignored.
        /// </summary>
        public bool Check_CRC_Error(string DATA_Pump_str)
        {
            string MENSAJE_Pump_str = "";
            string CRC_Pump_str = "";
            int Cnt = 1;
            {
                bool Reading = true;
                while (Reading && Cnt < DATA_Pump_str.Length)
                {
                    if (string.Compare(DATA_Pump_str[Cnt].ToString(), "|") == 0)
                    {
                        Reading = false;
                    }
                    else
                    {
                        MENSAJE_Pump_str = MENSAJE_Pump_str + DATA_Pump_str[Cnt];
                        Cnt += 1;
                    }
                }
            }

            // With no '|', Cnt equals the length, so this returns true; it also rejects a '|'
            // followed by fewer than four characters, keeping the reads below in range. Example:
            // length 10 with '|' at index 5 needs indices 6 to 9, and 5 + 4 = 9 < 10 passes.
            if (Cnt + 4 >= DATA_Pump_str.Length) return true;
            foreach (char c in MENSAJE_Pump_str)
            {
                // CRC_CCITT converts each character with Convert.ToByte, which throws for values
                // above 255; rejecting them here returns an error result instead of an exception.
                if (c > 0xFF) return true;
            }

            CRC_Pump_str = CRC_Pump_str + DATA_Pump_str[Cnt + 1].ToString();
            CRC_Pump_str = CRC_Pump_str + DATA_Pump_str[Cnt + 2].ToString();
            CRC_Pump_str = CRC_Pump_str + DATA_Pump_str[Cnt + 3].ToString();
            CRC_Pump_str = CRC_Pump_str + DATA_Pump_str[Cnt + 4].ToString();
            ushort CRC_Pump;
            try
            {
                // Parses the four characters as base 16, so "1D0F" gives 0x1D0F; non-hex text
                // returns true through the FormatException handler.
                CRC_Pump = Convert.ToUInt16(CRC_Pump_str, 16);
            }
            catch (FormatException)
            {
                return true;
            }
            catch (OverflowException)
            {
                return true;
            }
            // Depends on CRCTABLE having been filled by CRC_CCITT_TABLE.
            ushort CRC_Producido = CRC_CCITT(MENSAJE_Pump_str);
            return CRC_Pump != CRC_Producido;
        }

        /// <summary>
        /// Holds the CRC contribution of each possible leading byte; all zeros until
        /// CRC_CCITT_TABLE runs, and public, so outside code can overwrite it.
        /// </summary>
        public ushort[] CRCTABLE = new ushort[256];

        /// <summary>
        /// Builds the 256-entry table for polynomial 0x1021, most significant bit first: each byte
        /// is placed in the high half and shifted eight times, XORing in the polynomial whenever a
        /// 1 leaves the top. Example: I = 1 starts at 0x0100, reaches 0x8000 after seven shifts,
        /// and the eighth gives 0 ^ 0x1021, so CRCTABLE[1] = 0x1021; CRCTABLE[0] stays 0.
        /// </summary>
        public void CRC_CCITT_TABLE()
        {
            ushort B0;
            ushort Polynomial = 0x1021;
            int Top_Bit = 0x8000;
            for (int I = 0; I <= 255; I++)
            {
                B0 = Convert.ToUInt16(I << 8);
                for (int J = 1; J <= 8; J++)
                {
                    // True exactly when bit 15 is set, since the masked value can only be 0 or
                    // 0x8000.
                    if ((B0 & Top_Bit) >= Top_Bit)
                    {
                        // The 0xFFFF mask drops the shifted-out bit; without it Convert.ToUInt16
                        // would throw OverflowException above 65535. The other branch needs no
                        // mask because bit 15 is clear there.
                        B0 = Convert.ToUInt16((B0 << 1 & 0xFFFF) ^ Polynomial);
                    }
                    else
                    {
                        B0 = Convert.ToUInt16(B0 << 1);
                    }
                }

                CRCTABLE[I] = B0;
            }
        }

        /// <summary>
        /// Table-driven CRC with initial value 0xFFFF, polynomial 0x1021, no bit reflection and no
        /// final XOR, the parameters of the variant usually called CRC-16/CCITT-FALSE. An empty
        /// message returns 0xFFFF.
        /// </summary>
        public ushort CRC_CCITT(string MENSAJE)
        {
            ushort CRC_INIT = 0xFFFF;
            ushort XOR = 0;
            ushort CRC_calculate = CRC_INIT;
            for (int i = 0; i <= MENSAJE.Length - 1; i++)
            {
                // Because >> binds tighter than ^, the index is the character XOR the CRC's high
                // byte, which always falls in 0 to 255.
                int Index = Convert.ToByte(MENSAJE[i]) ^ CRC_calculate >> 8;
                // Masking the shifted CRC to 16 bits keeps Convert.ToUInt16 from overflowing.
                CRC_calculate = Convert.ToUInt16(CRCTABLE[Index] ^ (CRC_calculate << 8 & 0xFFFF));
            }

            // XOR is zero, so this step leaves the value unchanged.
            CRC_calculate = (ushort)(CRC_calculate ^ XOR);
            return CRC_calculate;
        }
    }
}
