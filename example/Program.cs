/*
 * Runs one of four command-line modes against the two libraries and prints what they return.
 * "pump" checks the CRC of a pump message given as an argument and decodes its fields. "request"
 * builds a monitor request frame from the library's current header and subrecord and prints it as
 * hex. "basic" and "ext2" read a monitor record from a file and print selected values. Any other
 * command or argument count prints usage and returns 1, while the handled modes return 0.
 */
using System;
using System.IO;
using CalteTix;
using DATEX_SAD;

namespace Example
{
    /// <summary>
    /// Does a caller's part for both libraries: the message, the record file or the printed frame
    /// stand in for the pump's and the monitor's serial lines.
    /// </summary>
    public class Program
    {
        public static int Main(string[] args)
        {
            PUMP_IO Pump = new PUMP_IO();
            DATEX_IO Datex = new DATEX_IO();
            // With no arguments Command is empty, which matches no mode and falls through to the
            // usage branch.
            string Command = args.Length > 0 ? args[0] : "";

            // The count check also sends "pump" without a message, or with extra arguments, to
            // usage.
            if (Command == "pump" && args.Length == 2)
            {
                // Builds the CRC lookup table before Check_CRC_Error, in the same order the tests
                // use.
                Pump.CRC_CCITT_TABLE();
                // Check_CRC_Error returns true when the message is malformed or its CRC does not
                // match, so true prints "CRC error". Decoding below still runs either way.
                Console.WriteLine(Pump.Check_CRC_Error(args[1]) ? "CRC error" : "CRC ok");
                PUMP_IO.PUMP_INF Inf = Pump.Decoder_Pump_INF_Message(args[1]);
                Console.WriteLine("Serial_Number=" + Inf.Serial_Number);
                Console.WriteLine("Alarm_Notification=" + Inf.Alarm_Notification);
                Console.WriteLine("INF_Mode=" + Inf.INF_Mode);
                Console.WriteLine("INF_Rate_Value=" + Inf.INF_Rate_Value);
                Console.WriteLine("INF_Rate_Unit=" + Inf.INF_Rate_Unit);
                Console.WriteLine("Drug_Name=" + Inf.Drug_Name);
                Console.WriteLine("INF_VI_Value=" + Inf.INF_VI_Value);
                Console.WriteLine("INF_VI_Unit=" + Inf.INF_VI_Unit);
                Console.WriteLine("INF_Pressure_Value=" + Inf.INF_Pressure_Value);
                Console.WriteLine("INF_Pressure_Unit=" + Inf.INF_Pressure_Unit);
                Console.WriteLine("INF_Time_Remain=" + Inf.INF_Time_Remain);
                Console.WriteLine("Log_Type=" + Inf.Log_Type);
                Console.WriteLine("Latest_Log_Entry=" + Inf.Latest_Log_Entry);
            }
            else if (Command == "request" && args.Length == 1)
            {
                // The frame is a flag, a two-byte length, the escaped header and subrecord, a
                // checksum and a closing flag. BitConverter prints it as dash-separated hex pairs
                // such as 7E-31-00.
                Byte[] Frame = Datex.CheckSum_7E_Cod(Datex.Header_to_Byte(Datex.Curr_D_Header()), Datex.Subrecord_to_Byte(Datex.Curr_D_Subrecord()));
                Console.WriteLine(BitConverter.ToString(Frame));
            }
            else if (Command == "basic" && args.Length == 2)
            {
                // A file shorter than 278 bytes makes Byte_to_BASIC throw
                // IndexOutOfRangeException, which is not caught here.
                DATEX_IO.dri_phdb_basic Rec = Datex.Byte_to_BASIC(File.ReadAllBytes(args[1]));
                Console.WriteLine("time=" + Rec.time);
                Console.WriteLine("ecg.hr=" + Rec.basic.ecg.hr);
                Console.WriteLine("p1234_1.sys=" + Rec.basic.p1234_1.sys);
                Console.WriteLine("p1234_1.dia=" + Rec.basic.p1234_1.dia);
                Console.WriteLine("p1234_1.mean=" + Rec.basic.p1234_1.mean);
                Console.WriteLine("nibp.sys=" + Rec.basic.nibp.sys);
                Console.WriteLine("nibp.dia=" + Rec.basic.nibp.dia);
                Console.WriteLine("t_1.temp=" + Rec.basic.t_1.temp);
                Console.WriteLine("SpO2.SpO2=" + Rec.basic.SpO2.SpO2);
                Console.WriteLine("CO2.et=" + Rec.basic.CO2.et);
                Console.WriteLine("p56_2.hr=" + Rec.basic.p56_2.hr);
                Console.WriteLine("marker=" + Rec.marker);
                Console.WriteLine("cl_drilvl_subt=" + Rec.cl_drilvl_subt);
            }
            else if (Command == "ext2" && args.Length == 2)
            {
                // Byte_to_EXT2 follows the same 278-byte length rule as the basic mode.
                DATEX_IO.dri_phdb_ext2 Rec = Datex.Byte_to_EXT2(File.ReadAllBytes(args[1]));
                Console.WriteLine("time=" + Rec.time);
                Console.WriteLine("nmt2.nmt_t1=" + Rec.ext2.nmt2.nmt_t1);
                Console.WriteLine("eeg.eeg1.ampl=" + Rec.ext2.eeg.eeg1.ampl);
                Console.WriteLine("eeg.eeg4.bsr=" + Rec.ext2.eeg.eeg4.bsr);
                Console.WriteLine("eeg_bis.bis=" + Rec.ext2.eeg_bis.bis);
                Console.WriteLine("ent.eeg_ent=" + Rec.ext2.ent.eeg_ent);
                Console.WriteLine("eeg2.montage_label_ch_1_m=" + Rec.ext2.eeg2.montage_label_ch_1_m);
                Console.WriteLine("eeg2.montage_label_ch_4_p=" + Rec.ext2.eeg2.montage_label_ch_4_p);
                Console.WriteLine("marker=" + Rec.marker);
            }
            else
            {
                Console.Error.WriteLine("usage: Example pump <message> | request | basic <file> | ext2 <file>");
                // A non-zero exit code marks a usage error to the caller.
                return 1;
            }

            return 0;
        }
    }
}
