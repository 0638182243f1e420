/*
 * Polls a web service forever for form-filling jobs and writes each one out as a PDF. Every job
 * names a template, whose form fields are read and then answered one at a time by further requests
 * keyed on the job id. Filled fields are flattened into the output file, and the service is then
 * told the file is ready.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Net;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace SRGen
{
class Program
{
static void Main(string[] args)
{
WebClient webClient = new WebClient();
string serv_add = "formfill.example";

while (true)
{
String type = webClient.DownloadString("http://" + serv_add + "/srg/query.php");
Console.WriteLine(type);
// Only the first four characters are compared, so any reply starting with "NULL" means there is no
// job on this pass.
if (type.Substring(0, 4).CompareTo("NULL") == 0)
Console.Write("NULL");

else
{
string[] ids;
// The reply is a comma list: element 0 is the job id, 1 the template path and 2 the output name,
// so "7, form.pdf, out" writes results/out.pdf.
ids = type.Split(',');

for (int i = 0; i < ids.Length; i++)
    ids[i] = ids[i].Trim();
var templatePath = ids[1];
var pdfPath = string.Format("/var/www/formfill.example/results/{0}.pdf", ids[2]);

Console.WriteLine(templatePath);

Console.WriteLine(pdfPath);

PdfReader reader = new PdfReader(templatePath);
AcroFields form1 = reader.AcroFields;
IDictionary<string, AcroFields.Item> fields = form1.Fields;
// A second reader feeds the stamper, while the first one supplies the field names to loop over.
var reader2 = new PdfReader(templatePath);
PdfStamper stamper = new PdfStamper(reader2, new FileStream(pdfPath, FileMode.Create));
stamper.FormFlattening = true;
foreach (KeyValuePair<string, AcroFields.Item> de in fields)
{
    string answer = webClient.DownloadString(string.Format("http://" + serv_add + "/srg/query_det.php?id={0}&key={1}&api=YOUR_API_KEY", Uri.EscapeDataString(ids[0]), Uri.EscapeDataString(de.Key)));
    Console.WriteLine(de.Key);
    // Fields whose answer is "NULL" or "Invalid API" are left unset.
    if (answer.CompareTo("NULL") != 0 && answer.CompareTo("Invalid API") != 0)
    {
        stamper.AcroFields.SetField(de.Key, answer);
        stamper.PartialFormFlattening(de.Key);
    }


}
stamper.Close();
// The service is told only after Close has written the file.
webClient.DownloadString(string.Format("http://" + serv_add + "/srg/done.php?id={0}&fname=results/{1}.pdf&api=YOUR_API_KEY", Uri.EscapeDataString(ids[2]), Uri.EscapeDataString(ids[2])));
reader2.Close();

}
// The one-second beep runs on every pass, with or without a job.
Console.Beep(100, 1000);


}


}


}
}
