/*
 * Builds documents from XML text with the helpers below. It checks how Document lists, filters,
 * finds, splits, saves and merges fields. Codes follow FieldReference's rule of source * 4194304 +
 * id. So A and B both have source 1, and C has source 2 with A's id 101. Auth's id 550 falls in
 * the Authenticity range of 500 to 599, and NotAuth's id 600 lies just outside it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pr22.Exceptions;
using Pr22.Processing;
using Pr22.Task;
using Xunit;

namespace Pr22.Tests
{
    public class DocumentTests
    {
        const int A = 4194304 + 101, B = 4194304 + 102, C = 2 * 4194304 + 101, Auth = 4194304 + 550, NotAuth = 4194304 + 600;

        /*! A field list with these codes; field i holds the text "f" + i
        */
        static string Fields(params int[] codes)
        {
            // Each field node carries its code as int and has one child holding its text.
            // GetFields returns fields in the order they appear in this string.
            return "<v id=\"-805306367\">" + string.Concat(codes.Select((c, i) =>
                "<v id=\"-805306366\" int=\"" + c + "\"><v id=\"0\" str=\"f" + i + "\"/></v>")) + "</v>";
        }

        static string Doc(string inner, int tag = 0)
        {
            // Tag 0 is used as the outer document node, and GetsAPartAsADocument passes other tags
            // to build nested parts.
            return "<v id=\"" + tag + "\">" + inner + "</v>";
        }

        static Document Load(DocumentReader reader, string xml)
        {
            return reader.LoadDocument(new BinData(Encoding.UTF8.GetBytes(xml)));
        }

        static string[] Codes(List<FieldReference> fields)
        {
            return fields.Select(f => f.Code + "#" + f.Index).ToArray();
        }

        [Fact]
        public void LoadsAndListsEveryFieldIndexingRepeats()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // Index counts repeats of a code in document order, so the second A is #1 while B
                // and C stay #0. An empty document lists nothing, and unclosed XML throws
                // InvalidParameter.
                Assert.Equal(new[] { A + "#0", B + "#0", A + "#1", C + "#0" }, Codes(Load(reader, Doc(Fields(A, B, A, C))).GetFields()));
                Assert.Empty(Load(reader, Doc("")).GetFields());
                Assert.Throws<InvalidParameter>(() => Load(reader, "<v id=\"0\"><v id=\"1\"/>"));
            }
        }

        [Fact]
        public void FiltersFieldsByReferenceAndTask()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Document doc = Load(reader, Doc(Fields(A, B, C, Auth, NotAuth, A)));
                // Source 1 with id 101 matches both A occurrences. Id 0 with source 2 matches
                // every field of that source, which here is only C.
                Assert.Equal(new[] { A + "#0", A + "#1" }, Codes(doc.GetFields(new FieldReference((FieldSource)1, (FieldId)101))));
                Assert.Equal(new[] { C + "#0" }, Codes(doc.GetFields(new FieldReference((FieldSource)2, 0))));
                EngineTask allButA = new EngineTask();
                // Task codes apply in order, and a later code decides. Here 0 takes every field,
                // then -A removes both A occurrences, leaving four.
                allButA.Fields.AddRange(new[] { 0, -A });
                Assert.Equal(new[] { B + "#0", C + "#0", Auth + "#0", NotAuth + "#0" }, Codes(doc.GetFields(allButA)));
                EngineTask lastWins = new EngineTask();
                lastWins.Fields.AddRange(new[] { -A, 0 });
                // Here -A comes first and the later 0 adds everything back, so all six occurrences
                // return.
                Assert.Equal(6, doc.GetFields(lastWins).Count);
                EngineTask authenticity = new EngineTask();
                authenticity.Add(new FieldReference((FieldSource)1, FieldId.Authenticity));
                // Authenticity matches any id from 500 to 599. So Auth, with id 550, is kept and
                // NotAuth, with id 600, is not.
                Assert.Equal(new[] { Auth + "#0" }, Codes(doc.GetFields(authenticity)));
            }
        }

        [Fact]
        public void GetsAFieldByCodeAndOccurrence()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Document doc = Load(reader, Doc(Fields(A, B, A)));
                // With no index the first occurrence is returned (f0). Index 1 gives the second A,
                // which is the field at position 2 (f2).
                Assert.Equal("f0", doc.GetField((FieldSource)1, (FieldId)101).ToVariant()[0].ToString());
                Assert.Equal("f2", doc.GetField((FieldSource)1, (FieldId)101, 1).ToVariant()[0].ToString());
                // A reference taken from GetFields leads back to the same node, here B at position
                // 1.
                Assert.Equal("f1", doc.GetField(doc.GetFields()[1]).ToVariant()[0].ToString());
                // A missing occurrence, or a code absent from the document, throws General.
                Assert.Throws<General>(() => doc.GetField((FieldSource)1, (FieldId)101, 2));
                Assert.Throws<General>(() => doc.GetField((FieldSource)2, (FieldId)102));
            }
        }

        [Fact]
        public void GetsAPartAsADocument()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // Two parts sit under a tag-2 node, each with its own field list. GetPart counts
                // from zero, so part 1 holds C.
                string parts = Doc(Doc(Fields(B), -805306368) + Doc(Fields(C), -805306368), 2);
                Document doc = Load(reader, Doc(Fields(A) + parts));
                Assert.Equal(new[] { C + "#0" }, Codes(doc.GetPart(1).GetFields()));
                // Index 2 is past the two parts and throws General.
                Assert.Throws<General>(() => doc.GetPart(2));
            }
        }

        [Fact]
        public void GivesTheStatusOrNoChecksum()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // The status node's int is cast to Status. Without that node, GetStatus gives
                // NoChecksum.
                Assert.Equal((Status)3, Load(reader, Doc("<v id=\"-805306364\" int=\"3\"/>")).GetStatus());
                Assert.Equal(Status.NoChecksum, Load(reader, Doc(Fields(A))).GetStatus());
            }
        }

        [Fact]
        public void SavesWhatLoadsBack()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // The expected output is compact, with <, & and " escaped and ints separated by
                // spaces. The input is loaded indented, which shows that whitespace between nodes
                // is not kept.
                string xml = "<v id=\"0\"><v id=\"-805306364\" str=\"a&lt;b&amp;&quot;c\"/><v id=\"5\" ints=\"1 -2\"/></v>";
                Document doc = Load(reader, xml.Replace("><", ">\n  <"));
                Assert.Equal(xml, Encoding.UTF8.GetString(doc.Save(Document.FileFormat.Xml).RawData));
                Document fields = Load(reader, Doc(Fields(A, B)));
                // A Zipped save loads back with the same codes and indices.
                Assert.Equal(Codes(fields.GetFields()), Codes(reader.LoadDocument(fields.Save(Document.FileFormat.Zipped)).GetFields()));
            }
        }

        [Fact]
        public void MergesDocuments()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                Document a = Load(reader, Doc(Fields(A, B))), b = Load(reader, Doc(Fields(C) + "<v id=\"-805306364\" int=\"3\"/>"));
                // The merged list keeps a's fields before b's, and its status is the 3 that only b
                // carries.
                Document merged = a + b;
                Assert.Equal(new[] { A + "#0", B + "#0", C + "#0" }, Codes(merged.GetFields()));
                Assert.Equal((Status)3, merged.GetStatus());
                // A null operand returns the other document object itself.
                Assert.Same(a, a + null);
                Assert.Same(b, null + b);
            }
        }

        [Fact]
        public void ListsFieldComparisons()
        {
            using (DocumentReader reader = new DocumentReader())
            {
                // The node holds integer triples of first code, second code and confidence. Six
                // ints give (A, C, 90) and (B, C, 10).
                List<FieldCompare> list = Load(reader, Doc("<v id=\"-805306356\" ints=\"" + A + " " + C + " 90 " + B + " " + C + " 10\"/>")).GetFieldCompareList();
                Assert.Equal(new[] { (A, C, 90), (B, C, 10) }, list.Select(c => (c.field1.Code, c.field2.Code, c.confidence)));
                // Without that node the list is empty rather than an error.
                Assert.Empty(Load(reader, Doc(Fields(A))).GetFieldCompareList());
            }
        }
    }
}
