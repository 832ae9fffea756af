/*
 * Computes a table-driven 32-bit cyclic redundancy check over the ASCII bytes of a string and
 * returns it as a decimal string. GetCRC32Hash reads the bytes once, using the shared static
 * encoding and the 256-entry lookup table. It keeps no state between calls, so calls can come in
 * any order.
 */
namespace Obrotro.DeliveryServices.CoreUtilities
{
    #region

    using System.Text;

    #endregion

    public class CRC32Calculator
    {
        /// <summary>
        /// ASCIIEncoding replaces each character outside the 7-bit range with '?', so strings that
        /// differ only in such characters produce the same bytes and the same result.
        /// </summary>
        private static readonly Encoding encoding = new ASCIIEncoding();

        /// <summary>
        /// Holds 256 entries, one for each possible index (the low byte of the running value XOR an
        /// input byte), so every index from 0 to 255 is in range. Every entry is below 2^32, which
        /// keeps the running value within 32 bits even though it is stored in a ulong.
        /// </summary>
        private static readonly ulong[] crcTable =
        {
            0, 1996959894ul, 3993919788ul, 2567524794ul,
            124634137ul, 1886057615ul, 3915621685ul, 2657392035ul,
            249268274ul, 2044508324ul, 3772115230ul, 2547177864ul,
            162941995ul, 2125561021ul, 3887607047ul, 2428444049ul,
            498536548ul, 1789927666ul, 4089016648ul, 2227061214ul,
            450548861ul, 1843258603ul, 4107580753ul, 2211677639ul,
            325883990ul, 1684777152ul, 4251122042ul, 2321926636ul,
            335633487ul, 1661365465ul, 4195302755ul, 2366115317ul,
            997073096ul, 1281953886ul, 3579855332ul, 2724688242ul,
            1006888145ul, 1258607687ul, 3524101629ul, 2768942443ul,
            901097722ul, 1119000684ul, 3686517206ul, 2898065728ul,
            853044451ul, 1172266101ul, 3705015759ul, 2882616665ul,
            651767980ul, 1373503546ul, 3369554304ul, 3218104598ul,
            565507253ul, 1454621731ul, 3485111705ul, 3099436303ul,
            671266974ul, 1594198024ul, 3322730930ul, 2970347812ul,
            795835527ul, 1483230225ul, 3244367275ul, 3060149565ul,
            1994146192ul, 31158534ul, 2563907772ul, 4023717930ul,
            1907459465ul, 112637215ul, 2680153253ul, 3904427059ul,
            2013776290ul, 251722036ul, 2517215374ul, 3775830040ul,
            2137656763ul, 141376813ul, 2439277719ul, 3865271297ul,
            1802195444ul, 476864866ul, 2238001368ul, 4066508878ul,
            1812370925ul, 453092731ul, 2181625025ul, 4111451223ul,
            1706088902ul, 314042704ul, 2344532202ul, 4240017532ul,
            1658658271ul, 366619977ul, 2362670323ul, 4224994405ul,
            1303535960ul, 984961486ul, 2747007092ul, 3569037538ul,
            1256170817ul, 1037604311ul, 2765210733ul, 3554079995ul,
            1131014506ul, 879679996ul, 2909243462ul, 3663771856ul,
            1141124467ul, 855842277ul, 2852801631ul, 3708648649ul,
            1342533948ul, 654459306ul, 3188396048ul, 3373015174ul,
            1466479909ul, 544179635ul, 3110523913ul, 3462522015ul,
            1591671054ul, 702138776ul, 2966460450ul, 3352799412ul,
            1504918807ul, 783551873ul, 3082640443ul, 3233442989ul,
            3988292384ul, 2596254646ul, 62317068ul, 1957810842ul,
            3939845945ul, 2647816111ul, 81470997ul, 1943803523ul,
            3814918930ul, 2489596804ul, 225274430ul, 2053790376ul,
            3826175755ul, 2466906013ul, 167816743ul, 2097651377ul,
            4027552580ul, 2265490386ul, 503444072ul, 1762050814ul,
            4150417245ul, 2154129355ul, 426522225ul, 1852507879ul,
            4275313526ul, 2312317920ul, 282753626ul, 1742555852ul,
            4189708143ul, 2394877945ul, 397917763ul, 1622183637ul,
            3604390888ul, 2714866558ul, 953729732ul, 1340076626ul,
            3518719985ul, 2797360999ul, 1068828381ul, 1219638859ul,
            3624741850ul, 2936675148ul, 906185462ul, 1090812512ul,
            3747672003ul, 2825379669ul, 829329135ul, 1181335161ul,
            3412177804ul, 3160834842ul, 628085408ul, 1382605366ul,
            3423369109ul, 3138078467ul, 570562233ul, 1426400815ul,
            3317316542ul, 2998733608ul, 733239954ul, 1555261956ul,
            3268935591ul, 3050360625ul, 752459403ul, 1541320221ul,
            2607071920ul, 3965973030ul, 1969922972ul, 40735498ul,
            2617837225ul, 3943577151ul, 1913087877ul, 83908371ul,
            2512341634ul, 3803740692ul, 2075208622ul, 213261112ul,
            2463272603ul, 3855990285ul, 2094854071ul, 198958881ul,
            2262029012ul, 4057260610ul, 1759359992ul, 534414190ul,
            2176718541ul, 4139329115ul, 1873836001ul, 414664567ul,
            2282248934ul, 4279200368ul, 1711684554ul, 285281116ul,
            2405801727ul, 4167216745ul, 1634467795ul, 376229701ul,
            2685067896ul, 3608007406ul, 1308918612ul, 956543938ul,
            2808555105ul, 3495958263ul, 1231636301ul, 1047427035ul,
            2932959818ul, 3654703836ul, 1088359270ul, 936918000ul,
            2847714899ul, 3736837829ul, 1202900863ul, 817233897ul,
            3183342108ul, 3401237130ul, 1404277552ul, 615818150ul,
            3134207493ul, 3453421203ul, 1423857449ul, 601450431ul,
            3009837614ul, 3294710456ul, 1567103746ul, 711928724ul,
            3020668471ul, 3272380065ul, 1510334235ul, 755167117ul
        };

        public static string GetCRC32Hash(string input)
        {
            // Null and empty input both return null, not the checksum of zero bytes.
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            // The running value starts with all 32 low bits set and is inverted again after the
            // loop.
            ulong ulCRC = 0xffffffff;
            byte[] buffer = encoding.GetBytes(input);

            foreach (byte t in buffer)
            {
                // Each step shifts the running value right by one byte and XORs in the table entry
                // chosen by its lowest byte XOR the next input byte. Bytes are consumed in order,
                // so the result depends on their sequence and not only on which bytes appear.
                ulCRC = ((ulCRC >> 8) ^ crcTable[(ulCRC & 0x000000ff) ^ t]);
            }

            // XOR with 0xffffffff flips only the low 32 bits. The high bits are already zero, so
            // the result stays within 0..4294967295.
            ulCRC = ulCRC ^ 0xffffffff;

            // Formats the value as plain decimal digits with no padding or hex, so a value of 255
            // becomes "255" and results are one to ten characters long.
            return System.Convert.ToString(ulCRC);
        }
    }
}
