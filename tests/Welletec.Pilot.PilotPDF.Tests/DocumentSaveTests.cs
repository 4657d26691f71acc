/*
 * Tests how pending document changes are written into XPS files and read back. Covered are labels,
 * barcodes, drawings and remarks, plus save-as for converted files, the save-changes prompt, a
 * failed save and multi-file folder documents. Each test builds a fresh XPS in its own temporary
 * folder with NewXps and opens it into memory with Open. It then queues changes on a FileSaver
 * through the viewer factories and modifiers. Next it calls FileSaveManager.SaveFile or
 * CheckToSaveChanges and reopens the file from disk to check the result. FakeDialogs returns
 * preset answers and counts how often each dialog appears.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using Welletec.Pilot.ClientCore.ObjectCard;
using Welletec.Pilot.Common;
using Welletec.Pilot.PilotPDF.Annotations;
using Welletec.Pilot.PilotPDF.GraphicLayer;
using Welletec.Pilot.PilotPDF.Signature;
using Welletec.Pilot.XpsRender.Annotations;
using Welletec.Pilot.XpsRender.BarcodeLabels;
using Welletec.Pilot.XpsRender.Compare;
using Welletec.Pilot.XpsRender.Folder;
using Welletec.Pilot.XpsRender.GraphicLayer;
using Welletec.Pilot.XpsRender.Tools;
using Xunit;

namespace Welletec.Pilot.PilotPDF.Tests
{
    public class DocumentSaveTests : IDisposable
    {
        /// <summary>
        /// The folder is created while the field initialises, so each test instance starts with its
        /// own empty folder before any test code runs.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "docsave-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void SaveWritesLabelsAndBarcodeThatTheImporterReadsBack()
        {
            var path = NewXps("labels.xps");
            var saver = new FileSaver(null);
            // The factory and its modifiers queue their changes on this saver, which
            // FileSaveManager later writes into the file.
            var factory = new ViewerBarcodeLabelsFactory(saver);
            // Each GetModifier call returns a modifier bound to the same saver, so the labels and
            // the barcode end up pending together.
            factory.GetModifier().SaveLabels(new TextLabelList { new TextLabel { Text = "Approved", PageNumber = 1, X = 10, Y = 20 } });
            factory.GetModifier().SaveBarcode("PRJ-0042");

            // The file is not marked converted, so no dialog is expected. Any unexpected one would
            // either throw from the base class or get FakeDialogs' unset answers.
            new FileSaveManager(saver, Open(path), new FakeDialogs()).SaveFile();

            // Reopens from disk so that the check sees only what reached the file, not the
            // in-memory copy used for saving.
            var read = Open(path).Context.UseOriginalPackage(factory.GetImporter().Load);
            Assert.Equal("Approved", TextLabelList.FromString(read.Labels).Single().Text);
            Assert.Equal("PRJ-0042", read.Barcode);
            // A successful save leaves nothing pending in the saver.
            Assert.False(saver.HasTextLabelsToSave || saver.HasBarcodeToSave);
        }

        [Fact]
        public void SaveOfAConvertedPdfGoesThroughSaveAsWithThePdfFilter()
        {
            var source = Path.Combine(_dir, "scan.pdf");
            File.WriteAllText(source, "%PDF-1.4 scan");
            // IsConvertedFile marks a document that must not be saved over its source, so SaveFile
            // has to go through save-as.
            var host = new ContentHostDouble { File = source, IsConvertedFile = true, Context = new DocumentContext(new MemoryStream(File.ReadAllBytes(source)), new PdfDocumentStrategy(null)) };
            var dialogs = new FakeDialogs { SaveAsAnswer = true, SaveAsPath = Path.Combine(_dir, "saved.pdf") };

            new FileSaveManager(new FileSaver(null), host, dialogs).SaveFile();

            // Win32 file filters pair a description with a pattern separated by "|", so ending in
            // "|*.pdf" means the PDF pattern was offered.
            Assert.EndsWith("|*.pdf", dialogs.Filter);
            // The saved file holds the source bytes unchanged.
            Assert.Equal("%PDF-1.4 scan", File.ReadAllText(dialogs.SaveAsPath));
            // After save-as the tab's title becomes the new path and the document is no longer
            // treated as converted.
            Assert.Equal(dialogs.SaveAsPath, host.Title);
            Assert.False(host.IsConvertedFile);
        }

        [Fact]
        public void SaveThatFailsLeavesTheFileOnDiskAsItWas()
        {
            // The drawings part is damaged, so the drawings writer cannot read it back and Process throws.
            var path = NewXps("damaged.xps");
            // Opens the test file as a writable package and replaces the drawings part with
            // truncated XML.
            using (var package = Package.Open(path, FileMode.Open, FileAccess.ReadWrite))
            using (var writer = new StreamWriter(XpsTools.GetStreamInPackage(package, Constants.GRAPHIC_LAYER_RELS_TYPE,
                       Constants.GRAPHIC_LAYER_PIECE_NAME, Constants.GRAPHIC_LAYER_CONTENT_TYPE, true)))
                writer.Write("<damaged");
            // Snapshot taken after the part is damaged, so the comparison later checks only what
            // the failed save did.
            var before = File.ReadAllBytes(path);
            var saver = new FileSaver(null);
            // A pending drawing forces the save to read the damaged part and merge into it.
            new ViewerGraphicLayerFactory(saver, null).GetModifier().SaveGraphicLayerElement(new GraphicLayerElement { ElementId = Guid.NewGuid() });

            // ThrowsAny also accepts types derived from InvalidOperationException, such as an XML
            // parse error.
            Assert.ThrowsAny<InvalidOperationException>(() => new FileSaveManager(saver, Open(path), new FakeDialogs()).SaveFile());

            // Byte equality shows the failed save left no partial write on disk.
            Assert.Equal(before, File.ReadAllBytes(path));
        }

        [Fact]
        public void CancelledSaveAsWritesNothingAndKeepsThePendingChanges()
        {
            var path = NewXps("converted.xps");
            var before = File.ReadAllBytes(path);
            var host = Open(path);
            // Marking the document converted routes SaveFile to the save-as dialog.
            host.IsConvertedFile = true;
            var saver = new FileSaver(null);
            new BarcodeLabelsModifier(saver).SaveBarcode("B-1");
            // A false answer plays the user cancelling save-as.
            var dialogs = new FakeDialogs { SaveAsAnswer = false };

            new FileSaveManager(saver, host, dialogs).SaveFile();

            Assert.Equal(1, dialogs.SaveAsShown);
            Assert.Equal(before, File.ReadAllBytes(path));
            // The barcode is still pending and the document is still converted. Title stays null
            // because SetCurrentDocumentTitle was never called.
            Assert.True(saver.HasBarcodeToSave);
            Assert.True(host.IsConvertedFile);
            Assert.Null(host.Title);
        }

        [Theory]
        [InlineData(true)]  // Yes: saved in place
        [InlineData(null)]  // No
        [InlineData(false)] // Cancel
        public void SavePromptReturnsTheAnswerAndOnlyYesWritesTheFile(bool? answer)
        {
            var path = NewXps("prompt.xps");
            var saver = new FileSaver(null);
            new BarcodeLabelsModifier(saver).SaveBarcode("B-2");
            var dialogs = new FakeDialogs { SaveChangesAnswer = answer };

            Assert.Equal(answer, new FileSaveManager(saver, Open(path), dialogs).CheckToSaveChanges());

            var barcode = Open(path).Context.UseOriginalPackage(new FloatingElementsReaderWriter().ReadBarcode);
            // A file saved without a barcode reads back as an empty string, so "" shows that No
            // and Cancel wrote nothing.
            Assert.Equal(answer == true ? "B-2" : "", barcode);
            // The file still exists and is not converted, so saving in place needs no save-as.
            Assert.Equal(0, dialogs.SaveAsShown);
        }

        [Fact]
        public void SavePromptAsksOnlyWithPendingChangesAndOffersSaveAsWhenTheFileIsGone()
        {
            var path = NewXps("gone.xps");
            var saver = new FileSaver(null);
            var dialogs = new FakeDialogs { SaveChangesAnswer = true, SaveAsAnswer = false };
            var manager = new FileSaveManager(saver, Open(path), dialogs);

            // With nothing pending the prompt is skipped and the result is null, the same as
            // answering No.
            Assert.Null(manager.CheckToSaveChanges());
            Assert.Equal(0, dialogs.PromptShown);

            new BarcodeLabelsModifier(saver).SaveBarcode("B-3");
            File.Delete(path);
            // Now a barcode is pending and the file is gone. The result is false, one save-as was
            // shown and cancelled, and nothing recreated the file at its old path.
            Assert.False(manager.CheckToSaveChanges());
            Assert.Equal(1, dialogs.SaveAsShown);
            Assert.False(File.Exists(path));
        }

        [Fact]
        public void RemarkTextEditedOnTheCardIsSavedAndShownAfterReopening()
        {
            var path = NewXps("remarks.xps");
            var host = Open(path);
            var handler = new AnnotationHandler(null, null);
            // The saver holds this handler, which receives the builder made for the document
            // below.
            var saver = new FileSaver(handler);
            var dialogs = new FakeDialogs();
            var factory = new ViewerAnnotationFactory(saver, dialogs);
            // The user name matches the remark's Author, so this proxy may edit the remark; the
            // second proxy's user does not match.
            var proxy = new ViewerAnnotationProxy(new SettingsProviderDouble { Settings = { UserName = "Ann Lee" } }, dialogs);
            // As the preview does when it shows a document.
            var builder = (EmbeddedAnnotationBuilder)factory.GetBuilder(null, proxy, host.Context);
            handler.AnnotationBuilder = builder;
            var remark = new AnnotationContainerWithAttributes { Id = Guid.NewGuid(), Author = "Ann Lee", CreatedDate = new DateTime(2024, 1, 5) };
            builder.AddAnnotation(remark);

            Assert.True(proxy.CanUserEdit(remark.Id));
            var card = (IObjectCard)proxy.GetObjectCard(remark.Id, -1, true, false);
            // Single throws unless the card shows exactly one field. The edited value must then
            // show up in card.Values, which the loop copies into the remark's attributes.
            card.ViewModelCollection.Single().Value = "Check the scale";
            foreach (var value in card.Values)
                remark.Attributes[value.Key] = value.Value;
            // SaveToDb only queues the remark on the saver; SaveFile then writes it into the file.
            factory.GetModifier().SaveToDb(new[] { remark });
            new FileSaveManager(saver, host, dialogs).SaveFile();

            var other = new ViewerAnnotationProxy(new SettingsProviderDouble { Settings = { UserName = "Bob" } }, dialogs);
            // Building for the reopened file loads its remarks into the second proxy.
            factory.GetBuilder(null, other, Open(path).Context);
            Assert.Equal("Check the scale", ((IObjectCard)other.GetObjectCard(remark.Id, -1, false, false)).ViewModelCollection.Single().Value);
            Assert.False(other.CanUserEdit(remark.Id));
        }

        [Fact]
        public void EachRemarkKindHasItsOwnColour()
        {
            var kinds = new ViewerAnnotationProxy(new SettingsProviderDouble { Settings = { UserName = "Ann" } }, new FakeDialogs()).GetAvailableAnnotationTypes().Single().Kinds;

            // The distinct count equals the kind count only if no two kinds share a colour.
            Assert.Equal(kinds.Count, kinds.Select(k => k.Color).Distinct().Count());
        }

        [Fact]
        public void GraphicLayerElementsSavedTwiceAreReadBackMergedByElementId()
        {
            var path = NewXps("layers.xps");
            var saver = new FileSaver(null);
            var factory = new ViewerGraphicLayerFactory(saver, null);
            var kept = new GraphicLayerElement { ElementId = Guid.NewGuid(), ContentId = Guid.NewGuid(), ContentType = "image/png" };
            var changed = new GraphicLayerElement { ElementId = Guid.NewGuid(), ContentId = Guid.NewGuid(), ContentType = "image/png" };
            factory.GetModifier().SaveGraphicLayerElement(kept);
            // Both elements are written by the first save.
            factory.GetModifier().SaveGraphicLayerElement(changed);
            new FileSaveManager(saver, Open(path), new FakeDialogs()).SaveFile();

            // Same ElementId as the changed element but new content. After the second save the
            // reader must hold two elements: the kept one unchanged and this one replacing the old
            // entry.
            factory.GetModifier().SaveGraphicLayerElement(new GraphicLayerElement { ElementId = changed.ElementId, ContentId = Guid.NewGuid(), ContentType = "application/xaml" });
            new FileSaveManager(saver, Open(path), new FakeDialogs()).SaveFile();

            var loaded = factory.GetImporter().Load(Open(path).Context).GraphicLayerElements;
            Assert.Equal(2, loaded.Count);
            Assert.Equal(kept.ContentId, loaded.Single(e => e.ElementId == kept.ElementId).ContentId);
            Assert.Equal("application/xaml", loaded.Single(e => e.ElementId == changed.ElementId).ContentType);
        }

        [Fact]
        public void FolderOfTwoDocumentsOpensAsOneAndFollowsTheShownPart()
        {
            // Creates folder/sub and returns the path of folder.
            var folder = Directory.CreateDirectory(Path.Combine(_dir, "folder", "sub")).Parent.FullName;
            // NewXps receives absolute paths here. Path.Combine returns its second argument when
            // that is rooted, so these files land inside the folder, not directly in _dir.
            var first = NewXps(Path.Combine(folder, "a.xps"), 2);
            var second = NewXps(Path.Combine(folder, "sub", "b.xps"), 1);
            // A text file in the folder must be skipped, so PageCount is 2 + 1 = 3.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a document");

            // The null arguments and the unused token leave out everything optional, so only the
            // files and the load itself are under test.
            var document = FolderDocumentLoader.Load(folder, FolderDocumentLoader.EnumerateDocuments(folder), CancellationToken.None, null, null);
            var shown = new CurrentFolderDocument(document);
            var changes = 0;
            shown.Changed += (s, e) => changes++;

            Assert.Equal(3, document.PageCount);
            Assert.Equal(first, shown.FilePath);
            shown.ShowPage(1);
            // Pages are numbered from zero, so a.xps holds pages 0 and 1 and b.xps holds page 2.
            // ShowPage(1) stays in the same file and raises nothing, while ShowPage(2) moves to
            // b.xps and raises Changed once.
            shown.ShowPage(2);
            Assert.Equal(1, changes);
            Assert.Equal(second, shown.FilePath);
            using (var content = shown.OpenContent())
                Assert.Equal(new FileInfo(second).Length, content.Length);
            File.Delete(second);
            // A missing file gives null rather than an exception.
            Assert.Null(shown.OpenContent());
        }

        private string NewXps(string name, int pages = 1)
        {
            var path = Path.Combine(_dir, name);
            // WPF measures in units of 1/96 inch, so 816 × 1056 is an 8.5 × 11 inch page, repeated
            // once per requested page.
            using (var xps = XpsWriter.GetEmptyXps(Enumerable.Repeat(new Size(816, 1056), pages).ToList()))
            using (var file = File.Create(path))
                xps.CopyTo(file);
            return path;
        }

        // As DocumentTabViewModel.CreateDocumentContext opens a file: read into memory, file closed.
        private static ContentHostDouble Open(string path)
        {
            // Because the context works on a memory copy, tests can overwrite or delete the file
            // while the context is still in use.
            return new ContentHostDouble { File = path, Context = new DocumentContext(new MemoryStream(File.ReadAllBytes(path)), new XpsDocumentStrategy()) };
        }

        /// <summary>
        /// Answers left unset are null, and the counters record how often each dialog was shown.
        /// </summary>
        private class FakeDialogs : DialogServiceDouble
        {
            public bool? SaveChangesAnswer;
            public bool? SaveAsAnswer;
            public string SaveAsPath;
            public string Filter;
            public int PromptShown;
            public int SaveAsShown;

            public override bool? ShowSaveChangesConfirmation(string filename)
            {
                PromptShown++;
                return SaveChangesAnswer;
            }

            /// <summary>
            /// Ignores the suggested name and folder, keeps the filter for checking and returns
            /// SaveAsPath even when the answer is a cancel.
            /// </summary>
            public override bool? ShowSaveFileDialog(string fileName, string directory, out string filePath, string filter, string title)
            {
                SaveAsShown++;
                Filter = filter;
                filePath = SaveAsPath;
                return SaveAsAnswer;
            }
        }
    }
}
