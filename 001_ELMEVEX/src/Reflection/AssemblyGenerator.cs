/*
 * Renders CodeDOM compile units to C# text or compiles them in memory against the non-dynamic
 * assemblies loaded in the current domain, and adds backing-field properties to type declarations
 * that are still being built.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.CSharp;

namespace ELMEVEX.Reflection {
	public class AssemblyGenerator {
		public string GenerateCode(CodeCompileUnit compileUnit) {
			using(CodeDomProvider provider = new CSharpCodeProvider())
			using(MemoryStream ms = new MemoryStream()) {
				// The writers are disposed before the buffer is read, so all text buffered by the
				// StreamWriter reaches the MemoryStream; ToArray still works after the stream is
				// closed.
				using(StreamWriter writer = new StreamWriter(ms))
				using(IndentedTextWriter indentedWriter = new IndentedTextWriter(writer)) {
					provider.GenerateCodeFromCompileUnit(compileUnit, indentedWriter, new CodeGeneratorOptions() {
						BlankLinesBetweenMembers = false,
						ElseOnClosing = true
					});
				}
				// Bytes are decoded with UTF-8, matching the encoding StreamWriter writes.
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}
		public Assembly GenerateAssembly(CodeCompileUnit compileUnit) {
			CompilerParameters cp = new CompilerParameters();
			cp.GenerateExecutable = false;
			cp.IncludeDebugInformation = false;
			// Each non-dynamic assembly loaded in this domain becomes a reference by its file
			// path, and an assembly whose Location throws is skipped by the empty catch.
			foreach(var asse in AppDomain.CurrentDomain.GetAssemblies()) {
				try {
					if(!asse.IsDynamic)
						cp.ReferencedAssemblies.Add(asse.Location);
				} catch {
				}
			}
			var provider = new Microsoft.CSharp.CSharpCodeProvider();
			CompilerResults res = provider.CompileAssemblyFromDom(cp, compileUnit);
			if(res.Errors.HasErrors) {
				// Every entry in the error collection becomes a plain Exception holding only its
				// text, so line and column are not kept.
				throw new AggregateException(res.Errors.Cast<CompilerError>().Select(i => new Exception(i.ErrorText)));
			} else
				return res.CompiledAssembly;
		}
		public void GeneratePublicProperty(CodeTypeDeclaration ownerType, CodeTypeReference propertyType, string propertyName) {
			// The field takes the property name with an underscore prefix, so "Count" gets
			// "_Count"; Final makes the public property non-virtual, and its getter returns the
			// field while its setter assigns it.
			string fieldName = "_" + propertyName;
			CodeMemberField field = new CodeMemberField() { Attributes = MemberAttributes.Private, Type = propertyType, Name = fieldName };
			ownerType.Members.Add(field);
			CodeMemberProperty property = new CodeMemberProperty() { Attributes = MemberAttributes.Public | MemberAttributes.Final, Name = propertyName, Type = propertyType };
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName)));
			property.SetStatements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName), new CodePropertySetValueReferenceExpression()));
			ownerType.Members.Add(property);
		}
		public void GeneratePublicReadOnlyProperty(CodeTypeDeclaration ownerType, CodeTypeReference propertyType, string propertyName) {
			string fieldName = "_" + propertyName;
			CodeMemberField field = new CodeMemberField() { Attributes = MemberAttributes.Private, Type = propertyType, Name = fieldName };
			ownerType.Members.Add(field);
			// HasSet is false, so only a getter is emitted, and the field can be assigned only by
			// other code of the owner type.
			CodeMemberProperty property = new CodeMemberProperty() { Attributes = MemberAttributes.Public | MemberAttributes.Final, Name = propertyName, Type = propertyType, HasSet = false };
			property.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), fieldName)));
			ownerType.Members.Add(property);
		}
	}
}
