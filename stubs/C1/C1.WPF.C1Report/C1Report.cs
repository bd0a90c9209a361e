// Stand-in for ComponentOne's C1.C1Report report engine: a plain renderer. It loads one report
// definition from an XML file (page size, page-header fields, detail fields), reads the rows
// through the program's IC1ReportRecordset, lays the header and one line per record out on fixed
// pages, and writes the same header and rows as Text, Excel (SpreadsheetML) or HTML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml.Linq;

namespace C1.C1Report
{
	public interface IC1ReportRecordset
	{
		string[] GetFieldNames();
		object GetFieldValue(int fieldIndex);
		void MoveFirst();
		void MoveNext();
		bool EOF();
	}

	public enum FileFormatEnum
	{
		Text,
		Excel,
		HTML
	}

	public class Field
	{
		public string Name { get; set; }
		public string Text { get; set; }
		public double Width { get; set; }
		public double FontSize { get; set; }
	}

	public class FieldCollection : List<Field>
	{
		public Field this[string name]
		{
			get { return this.First(x => x.Name == name); }
		}
	}

	public class Section
	{
		public Section()
		{
			Fields = new FieldCollection();
		}

		public FieldCollection Fields { get; private set; }
	}

	public class SectionCollection
	{
		public SectionCollection()
		{
			PageHeader = new Section();
			Detail = new Section();
		}

		public Section PageHeader { get; private set; }
		public Section Detail { get; private set; }
	}

	public class DataSource
	{
		public IC1ReportRecordset Recordset { get; set; }
	}

	public class C1Document
	{
		private readonly C1Report report;

		internal C1Document(C1Report report)
		{
			this.report = report;
		}

		public FixedDocumentSequence FixedDocumentSequence
		{
			get { return report.Layout(); }
		}
	}

	public class C1Report
	{
		private const double Margin = 36, LineHeight = 18;
		private double pageWidth = 793.7, pageHeight = 1122.5;

		public C1Report()
		{
			Sections = new SectionCollection();
			DataSource = new DataSource();
			C1Document = new C1Document(this);
		}

		public SectionCollection Sections { get; private set; }
		public DataSource DataSource { get; private set; }
		public C1Document C1Document { get; private set; }

		public void Load(string fileName, string reportName)
		{
			XElement report = XDocument.Load(fileName).Root.Elements("Report").FirstOrDefault(x => (string)x.Attribute("Name") == reportName);
			if (report == null)
				throw new ArgumentException("No report named " + reportName + " in " + fileName);
			pageWidth = (double?)report.Attribute("PageWidth") ?? pageWidth;
			pageHeight = (double?)report.Attribute("PageHeight") ?? pageHeight;
			Sections = new SectionCollection();
			Sections.PageHeader.Fields.AddRange(ReadFields(report.Element("PageHeader")));
			Sections.Detail.Fields.AddRange(ReadFields(report.Element("Detail")));
		}

		private static IEnumerable<Field> ReadFields(XElement section)
		{
			if (section == null)
				return Enumerable.Empty<Field>();
			return section.Elements("Field").Select(x => new Field
			{
				Name = (string)x.Attribute("Name"),
				Text = (string)x.Attribute("Text") ?? string.Empty,
				Width = (double?)x.Attribute("Width") ?? 60,
				FontSize = (double?)x.Attribute("FontSize") ?? 11
			}).ToList();
		}

		/// <summary>
		/// The detail fields' values of every record, as text.
		/// </summary>
		private List<string[]> ReadRows()
		{
			var rows = new List<string[]>();
			IC1ReportRecordset recordset = DataSource.Recordset;
			if (recordset == null)
				return rows;
			List<string> names = recordset.GetFieldNames().ToList();
			for (recordset.MoveFirst(); !recordset.EOF(); recordset.MoveNext())
			{
				rows.Add(Sections.Detail.Fields.Select(f =>
				{
					// Each detail value is looked up by the field's Name among the recordset's
					// column names, and a field's Text is never used for rows, unlike C1Report,
					// where a field's Text is what it shows or evaluates.
					int index = names.IndexOf(f.Name);
					object value = index < 0 ? null : recordset.GetFieldValue(index);
					return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
				}).ToArray());
			}
			return rows;
		}

		private IEnumerable<Field> HeaderLines
		{
			get { return Sections.PageHeader.Fields.Where(x => !string.IsNullOrEmpty(x.Text)); }
		}

		internal FixedDocumentSequence Layout()
		{
			List<string[]> rows = ReadRows();
			var document = new FixedDocument();
			int row = 0;
			do
			{
				var page = new FixedPage { Width = pageWidth, Height = pageHeight };
				double top = Margin;
				foreach (Field field in HeaderLines)
				{
					Place(page, field.Text, Margin, top, pageWidth - 2 * Margin, field.FontSize);
					top += field.FontSize * 1.6;
				}
				top += LineHeight / 2;
				PlaceLine(page, Sections.Detail.Fields.Select(x => x.Name).ToArray(), top, FontWeights.Bold);
				for (top += LineHeight; row < rows.Count && top + LineHeight <= pageHeight - Margin; top += LineHeight)
					PlaceLine(page, rows[row++], top, FontWeights.Normal);
				var content = new PageContent();
				((System.Windows.Markup.IAddChild)content).AddChild(page);
				document.Pages.Add(content);
			}
			while (row < rows.Count);
			var reference = new DocumentReference();
			reference.SetDocument(document);
			var sequence = new FixedDocumentSequence();
			sequence.References.Add(reference);
			return sequence;
		}

		private void PlaceLine(FixedPage page, string[] values, double top, FontWeight weight)
		{
			double left = Margin;
			for (int i = 0; i < values.Length; i++)
			{
				// Detail cells are always drawn at size 10 in this stub, whatever each field's
				// FontSize, unlike C1Report, which uses each field's own font.
				Place(page, values[i], left, top, Sections.Detail.Fields[i].Width, 10).FontWeight = weight;
				left += Sections.Detail.Fields[i].Width;
			}
		}

		private static TextBlock Place(FixedPage page, string text, double left, double top, double width, double size)
		{
			var block = new TextBlock { Text = text, Width = width, FontSize = size, TextTrimming = TextTrimming.CharacterEllipsis };
			FixedPage.SetLeft(block, left);
			FixedPage.SetTop(block, top);
			page.Children.Add(block);
			return block;
		}

		public void RenderToFile(string fileName, FileFormatEnum format)
		{
			List<string[]> rows = ReadRows();
			string[] names = Sections.Detail.Fields.Select(x => x.Name).ToArray();
			var text = new StringBuilder();
			switch (format)
			{
				case FileFormatEnum.Text:
					foreach (Field field in HeaderLines)
						text.AppendLine(field.Text);
					foreach (string[] line in new[] { names }.Concat(rows))
						text.AppendLine(string.Join("\t", line));
					break;
				case FileFormatEnum.HTML:
					text.Append("<html><body>");
					foreach (Field field in HeaderLines)
						text.AppendFormat("<h2>{0}</h2>", WebUtility.HtmlEncode(field.Text));
					text.Append("<table border=\"1\"><tr>");
					text.Append(string.Concat(names.Select(x => "<th>" + WebUtility.HtmlEncode(x) + "</th>")));
					foreach (string[] line in rows)
						text.Append("</tr><tr>").Append(string.Concat(line.Select(x => "<td>" + WebUtility.HtmlEncode(x) + "</td>")));
					text.Append("</tr></table></body></html>");
					break;
				case FileFormatEnum.Excel:
					// Excel output here is SpreadsheetML text, whereas C1Report's Excel format
					// writes a binary .xls workbook.
					text.Append("<?xml version=\"1.0\"?><Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\"><Worksheet ss:Name=\"Report\"><Table>");
					foreach (string[] line in HeaderLines.Select(x => new[] { x.Text }).Concat(new[] { names }).Concat(rows))
						text.Append("<Row>").Append(string.Concat(line.Select(x => "<Cell><Data ss:Type=\"String\">" + WebUtility.HtmlEncode(x) + "</Data></Cell>"))).Append("</Row>");
					text.Append("</Table></Worksheet></Workbook>");
					break;
			}
			File.WriteAllText(fileName, text.ToString(), Encoding.UTF8);
		}
	}
}
