/*
 * Checks a printer item's identity: serial padding, the UDN built from the type prefix and serial,
 * the serial read back from a UDN, conversion to a service Printer, and difference reports.
 */
using System.Net;
using Telnedex.ServiceTypes.PrinterStatus;
using Xunit;

public class PrinterItemTests
{
    private static PrinterItem NewPrinter()
    {
        return new PrinterItem(PrinterTypes.Desktop, "Lab", "Room 101", IPAddress.Parse("127.0.0.2"));
    }

    [Fact]
    public void IdentityFollowsSerialAndUdn()
    {
        var printer = NewPrinter();
        // With no serial the ID is the type prefix, an underscore and the IP address; the label
        // adds the type in brackets.
        Assert.Equal("DT_127.0.0.2", printer.UniqueID);
        Assert.Equal("Lab (Desktop)", printer.NameAndTypeLabel);

        printer.SerialNumber = "P123";
        // P123 is padded with zeros after the letter to six characters, and the UDN and ID become
        // DT plus that serial.
        Assert.Equal("P00123", printer.SerialNumber);
        Assert.Equal("DTP00123", printer.UDN);
        Assert.Equal("DTP00123", printer.UniqueID);

        // Setting the UDN fills the serial from the characters after its two-letter prefix.
        var fromUdn = new PrinterItem(PrinterTypes.Production, "Floor", "Hall", IPAddress.Parse("127.0.0.3")) { UDN = "PRP00456" };
        Assert.Equal("P00456", fromUdn.SerialNumber);

        var servicePrinter = fromUdn.ToPrinter();
        Assert.Equal(PrinterTypes.Production, servicePrinter.Gender.Type);
        Assert.Equal("Floor", servicePrinter.Name);
        Assert.Equal("Hall", servicePrinter.Location);
        Assert.Equal(IPAddress.Parse("127.0.0.3"), servicePrinter.IPAddress);
        Assert.Equal("P00456", servicePrinter.SerialNumber);

        Assert.Null(PrinterItem.ReportDiffs(printer, printer.DeepCopyWithoutGender()));
        // Each field is prefixed with "Printer."; a null UDN or serial shows as empty.
        Assert.Equal("Printer.Gender - Desktop/Production, Printer.Name - Lab/Floor, Printer.Location - Room 101/Hall, "
            + "Printer.IPAddress - 127.0.0.2/127.0.0.3, Printer.UDN - /PRP00456, Printer.SerialNumber - P00123/, ",
            PrinterItem.ReportDiffs(printer, fromUdn));
    }

    [Theory]
    [InlineData("P1", "P00001")]
    [InlineData("P12345", "P12345")]
    [InlineData("123", "123")]
    public void ShortSerialsStartingWithALetterArePaddedToSix(string given, string stored)
    {
        var printer = NewPrinter();
        printer.SerialNumber = given;
        Assert.Equal(stored, printer.SerialNumber);
    }

    [Fact]
    public void SerialIsReadFromUdnOnlyAfterTwoCharacters()
    {
        var printer = NewPrinter();
        // The six-character P00123 gives an empty serial, while ABP00123 gives P00123.
        printer.UDN = "P00123";
        Assert.Equal("", printer.SerialNumber);
        printer.UDN = "ABP00123";
        Assert.Equal("P00123", printer.SerialNumber);
    }
}
