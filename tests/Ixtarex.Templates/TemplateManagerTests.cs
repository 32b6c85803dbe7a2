/*
 * Checks the default template manager's bookkeeping. Templates given by SetTemplate or
 * SaveTemplate stay in Templates until ReleaseTemplate, and a second SetTemplate under the same
 * name keeps the first one. Saving over an existing file must leave exactly the bytes a fresh
 * writer produces. Because Default is shared by all tests, each test releases what it added.
 */
using System.IO;
using System.Linq;
using Ixtarex.Templates;
using Xunit;

namespace Tests.Templates
{
	public class TemplateManagerTests
	{
		[Fact]
		public void KeepsSetAndSavedTemplatesUntilReleased()
		{
			var first = new TObject(new TValue(new TName("Id"), 1));
			var second = new TObject(new TValue(new TName("Id"), 2));
			var saved = new TObject(new TValue(new TName("Id"), 3));

			TemplateManager.Default.SetTemplate("manager-test", first);
			TemplateManager.Default.SetTemplate("manager-test", second);
			// A save to a stream also registers the template, which the Contains check on saved
			// relies on.
			TemplateManager.Default.SaveTemplate(saved, new MemoryStream(), "manager-test.template");

			// Setting a name twice keeps the first template.
			Assert.Contains(TemplateManager.Default.Templates, t => ReferenceEquals(t, first));
			Assert.DoesNotContain(TemplateManager.Default.Templates, t => ReferenceEquals(t, second));
			Assert.Contains(TemplateManager.Default.Templates, t => ReferenceEquals(t, saved));

			TemplateManager.Default.ReleaseTemplate(first);
			TemplateManager.Default.ReleaseTemplate(saved);

			Assert.DoesNotContain(TemplateManager.Default.Templates, t => ReferenceEquals(t, first));
			Assert.DoesNotContain(TemplateManager.Default.Templates, t => ReferenceEquals(t, saved));
		}

		[Fact]
		public void SavingOverALongerFileLeavesOnlyTheNewTemplate()
		{
			// A unique temp name keeps runs apart. The 200-character first save makes the file
			// longer than the second, so bytes left over from a save that did not shorten the file
			// would break the comparison.
			var fileName = Path.Combine(Path.GetTempPath(), "manager-overwrite-" + System.Guid.NewGuid().ToString("N") + ".template");
			var longer = new TObject(new TValue(new TName("Name"), new string('x', 200)));
			var shorter = new TObject(new TValue(new TName("Name"), "y"));

			try
			{
				TemplateManager.Default.SaveTemplate(longer, fileName);
				TemplateManager.Default.SaveTemplate(shorter, fileName);

				var expected = new MemoryStream();

				// The expected bytes come from a writer created by extension straight into memory,
				// bypassing the manager.
				using (var writer = TemplateWriter.CreateWriter(".template", expected))
				{
					writer.WriteDefaultTemplate(shorter);
				}

				Assert.Equal(expected.ToArray(), File.ReadAllBytes(fileName));
			}
			finally
			{
				TemplateManager.Default.ReleaseTemplate(shorter);
				File.Delete(fileName);
			}
		}
	}
}
