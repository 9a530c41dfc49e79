/*
 * Drives the public reader API from start to end. One DocumentReader owns the whole run and is
 * disposed by the outer using block. A device is selected by index before its card readers and
 * LEDs are read. A document is loaded only when a file path is given. It lives in an inner using
 * block, so it is released before the reader.
 */
using System;
using System.Text;
using Pr22;
using Pr22.ECardHandling;
using Pr22.Processing;

/*! Lists the devices, selects the first and shows its parts; with a document file as argument,
    loads it, prints its fields and status, and writes it back as XML.
*/
class Program
{
    static void Main(string[] args)
    {
        using (DocumentReader reader = new DocumentReader())
        {
            foreach (string name in DocumentReader.GetDeviceList())
                Console.WriteLine("Device: " + name);
            // Device, Readers and the LED loops below are all read after this selection.
            reader.UseDevice(0);
            Console.WriteLine("Selected: " + reader.Device);
            foreach (ECardReader card in reader.Readers)
                Console.WriteLine("Card reader: " + card);
            foreach (Device.StatusLed led in reader.Device.StatusLeds)
                Console.WriteLine("Status LED: " + led.Light);
            // Turns on only the first LED that is neither a System nor a Buzzer entry, and break
            // stops after that one. DeviceTests shows that Turn throws for those two kinds.
            foreach (Device.StatusLed led in reader.Device.StatusLeds)
                if (led.Light != Device.StatusLed.Color.System && led.Light != Device.StatusLed.Color.Buzzer)
                {
                    led.Turn(Device.StatusLed.Color.On);
                    Console.WriteLine("Turned on: " + led.Light + " LED");
                    break;
                }

            // With no file argument the run ends after the listing, and the using block still
            // disposes the reader.
            if (args.Length == 0)
                return;
            using (Document doc = reader.LoadDocument(new BinData(System.IO.File.ReadAllBytes(args[0]))))
            {
                // Index tells repeated occurrences of one code apart. ToVariant()[0] is the
                // field's first sub-node, which holds the text in DocumentTests.
                foreach (FieldReference f in doc.GetFields())
                    Console.WriteLine("Field " + (int)f.Source + "/" + (int)f.Id + " #" + f.Index + ": "
                        + doc.GetField(f).ToVariant()[0]);
                Console.WriteLine("Status: " + doc.GetStatus());
                // Save returns BinData, and its raw bytes are decoded as UTF-8 text.
                Console.WriteLine(Encoding.UTF8.GetString(doc.Save(Document.FileFormat.Xml).RawData));
            }
        }
    }
}
