using System;
using Pr22.Util;
using Pr22.Prins;
using Pr22.Exceptions;
using Pr22.Task;
using System.Collections.Generic;

#pragma warning disable 1591

namespace Pr22.Processing
{
	/// <summary>
	/// Classe qui représente un document en mémoire.
	/// </summary>
	public class Document : IDisposable
	{
		/// <summary>
		/// Représente le formats de fichier que peut générer 
		/// la méthode save de l'instance d'un objet document.
		/// </summary>
		public enum FileFormat
		{
			/// <summary>
			/// Document au format XML.
			/// </summary>
			Xml = 1,
			/// <summary>
			/// Document zippé.
			/// </summary>
			Zipped = 2,
			/// <summary>
			/// Document zippé crypté.
			/// </summary>
			EncZip = 4,
			/// <summary>
			/// Format BsiAuthLog.
			/// </summary>
			BsiAuthLog = 5
		}

		/// <summary>
		/// Réference locale à l'instance du module.
		/// </summary>
		private readonly Prins.gxModule ApiHandle;

		/// <summary>
		/// Représente la structure variant du document en mémoire.
		/// </summary>
		private readonly Util.Variant Variant;
		/// <summary>
		/// Guards Variant.Leave so repeated Dispose calls release the variant only once.
		/// </summary>
		private bool Disposed;

		internal Document(Prins.gxModule handle, Util.Variant variant)
		{
			ApiHandle = handle;
			Variant = variant;
		}

		/// <summary>
		/// Implémente l'interface IDisposable pour la désallocation des ressources
		/// occupées par cet objet. Il est appelé par l'opérateur {}.
		/// </summary>
		public void Dispose()
		{
			lock(this)
			if (!Disposed)
			{
				Variant.Leave();
				Disposed=true;
				GC.SuppressFinalize(this);
			}
		}
    
		/// <summary>
		/// Desctructeur automatique appelé par le GarbageCollector en fin d'utilisation
		/// ou en cas d'exception.
		/// </summary>
		~Document()
		{
			Dispose();
		}

		public Util.Variant ToVariant()
		{
			// The returned wrapper is separate from the one this Document releases in Dispose.
			return new Util.Variant(Variant);
		}


		/// <summary>
		/// Filters are applied in order and the last matching one wins: a positive code allows the
		/// field and a negative code excludes it. With filters [0, -X], everything except X passes.
		/// With no match the field is rejected, but an empty filter list lets every field through.
		/// </summary>
		private bool EnabledField(FieldReference field, EngineTask filter)
		{
			// Filtre par default
			bool ok = false;
      
			// Tous les codes sont permis.
			if (filter.Fields.Count == 0) return true;

			// Site des codes à analyser.
			FieldReference c;
			// Only Code is taken from each filter; Source and Id are read back as parts of that
			// code.
			c.Index = 0;
			
			// Itère les filtres de codes.
			for (int i = 0; i < filter.Fields.Count; i++)
			{
				// Lit le filtre
				c.Code = filter.Fields[i];
				
				// Positif ou négatif
				bool d = (c.Code >= 0);
				
				// Valeur absolue...
				if( !d ) c.Code = -c.Code;
				
				// Extrait l'identifiant interne... modulo 4194304 donne la valeur interne du code ... modulo 1000 donne l'identifiant du champs
				int id = (int)field.Id % (1<<22) % 1000;

                // Valeur commune les champs de 500 à 600
                if ((c.Source == field.Source || c.Source == 0) && (c.Id == field.Id || c.Id == 0 || (c.Id == FieldId.Authenticity && id >= 500 && id < 600)))
                {
					// A match does not end the loop, so a later filter can still override this
					// result.
					ok = d;
				}
			}
			return ok;
		}
	
   
		/// <summary>
		/// Retourne la liste de tous les champs visibles dans le document.
		/// </summary>
		/// <returns>La collection de champs.</returns>
		public List<FieldReference> GetFields()
		{
			// An empty task holds no filter codes, so every field is returned.
			return this.GetFields(new EngineTask());
		}

		/// <summary>
		/// Retourne la liste des champs qui correspondent aux critères spécifiés.
		/// </summary>
		/// <param name="filter">Critère de filtrage de la liste des champs. Si les champs sont nuls, tous passent le filtre.</param>
		/// <returns>La collection de champs.</returns>
		public List<FieldReference> GetFields(FieldReference filter)
		{
			EngineTask t = new EngineTask();
			t.Add(filter);

			return this.GetFields(t);
		}

		/// <summary>
		/// Retourne la liste des champs qui correspondent aux critères spécifiés.
		/// </summary>
		/// <param name="filter">Critère de filtrage de la liste des champs. Si les champs sont nuls, tous passent le filtre.</param>
		/// <returns>La collection de champs.</returns>
		public List<FieldReference> GetFields(EngineTask filter)
		{
      
			// Creéé la liste de code.
			List<FieldReference> l = new List<FieldReference>();
			
			// Lit le document
		    Util.Variant b;
            try
            {                
                // If the document has no field list, the General exception gives an empty result
                // instead of failing.
                b = this.Variant.member(-805306367);
            }
            catch (Exceptions.General)
            {
                // Si le document n'a pas de champs... simplement rend la liste vide.
                return l;
            }
            

			// Itère les champs dans le document
			for( int i = 0; i < b.NItems; i++ )
			{                
                // Lit le champs
                FieldReference q;
                try
                {
                    // Entries that cannot be read as an integer code are skipped rather than
                    // stopping the listing.
                    q.Code = b[i].ToInt();
                }
                catch( Exceptions.General ) 
                { 
                    continue;
                }				                
				                		
				// Index counts repeats of the same code: the first occurrence gets 0, the next
				// gets 1, and so on. The backward search finds the latest earlier occurrence, so
				// with codes A, B, A the result is A#0, B#0, A#1.
				q.Index = 0;					

				// Filtre le champs en fonction des critères spécifiés
				if( this.EnabledField(q, filter) )
				{
					// Recherche de l'index disponible
					for (int j = l.Count - 1; j >= 0; j--)
					{
						// Si le code est le même alors
						if (l[j].Code == q.Code)
						{
							// Incrémente l'index
							q.Index = l[j].Index + 1;
							break;
						}
					}

					// Ajoute le champs dans la liste
					l.Add(q);
				}
			}

			return l;
		}

		/// <summary>
		/// Extrait une partie du document
		/// </summary>
		/// <param name="index">Index de la partie</param>
		/// <returns>Le document représentant la partie.</returns>
		public Document GetPart(int index)
		{			
			// position -805306368  -> branche 
			string diagpos = "C,D=" + 2 + "/L,D=" + -805306368 + ",X=" + index;

			// The part gets its own Document wrapper, and the caller is responsible for disposing
			// it.
			return new Document(this.ApiHandle, this.Variant.GetItemByPath(diagpos));
		}

		/// <summary>
		/// Retourne le champs de données contenu dans le document par le code du champs.
		/// </summary>
		/// <param name="group">Le groupe du champs.</param>
		/// <param name="id">L'identifiant du champs.</param>
		/// <returns>Le champs de données.</returns>
		public Field GetField( FieldSource group, FieldId id )
		{			            
            return this.GetField(new FieldReference(group, id));
        }

		/// <summary>
		/// Retourne le champs de données contenu dans le document par le code du champs.
		/// </summary>
		/// <param name="group">Le groupe du champs.</param>
		/// <param name="id">L'identifiant du champs.</param>
		/// <param name="index">L'index du champs en cas de répétition.</param>
		/// <returns>Le champs de données.</returns>
		public Field GetField( FieldSource group, FieldId id, int index )
		{
            FieldReference q = new FieldReference(group, id);
            q.Index = index;
            return this.GetField(q);
        }


		/// <summary>
		/// Retourne le champs de données contenu dans le document par le code du champs.
		/// </summary>
		/// <param name="fieldCode">La position unique du champs.</param>
		/// <returns>Le champs de données.</returns>
		public Field GetField(FieldReference fieldCode)
		{	
            // The field is looked up by its code, and Index selects among repeated occurrences,
            // counted the same way as in GetFields.
            string  diagpos = "C,D=" + -805306367 + "/L,D=" + -805306366 + ",V=" + fieldCode.Code + ",X=" + fieldCode.Index;

			return new Field(this.ApiHandle, this.Variant.GetItemByPath(diagpos), fieldCode, this.Variant);
		}

		/// <summary>
		/// Obtient l'état du document (contrôle total)
		/// </summary>
		/// <returns>L'état du document.</returns>
		public Status GetStatus()
		{
            try
            {
                // If the document holds no status node, it is reported as NoChecksum rather than
                // throwing.
                return (Status)Variant.member(-805306364).ToInt();
            }
            catch (Exceptions.General)
            {
                return Status.NoChecksum;
            }
		}

        public BinData Save(FileFormat fileFormat)
        {
            PR_PARM_PRAPI_SAVEDOCUMENTTOMEM parm;
            parm          = new PR_PARM_PRAPI_SAVEDOCUMENTTOMEM();
            parm.Doc      = this.Variant._variant;
            // Both out slots are allocated in unmanaged memory and set to zero before the call, so
            // that the finally block always reads a defined pointer.
            parm.Buflen   = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            parm.FileType = (int)fileFormat;
            parm.Buffer   = System.Runtime.InteropServices.Marshal.AllocHGlobal(IntPtr.Size);

            byte[] data;
            
            try
            {
                System.Runtime.InteropServices.Marshal.WriteInt32(parm.Buflen, 0);
                System.Runtime.InteropServices.Marshal.WriteIntPtr(parm.Buffer, IntPtr.Zero);

                parm = (PR_PARM_PRAPI_SAVEDOCUMENTTOMEM)this.ApiHandle.Call(0x200800b6, parm);

                IntPtr p    = System.Runtime.InteropServices.Marshal.ReadIntPtr(parm.Buffer);
                int size    = System.Runtime.InteropServices.Marshal.ReadInt32(parm.Buflen);

                if( fileFormat == Document.FileFormat.Xml || fileFormat == Document.FileFormat.BsiAuthLog)
                {
                    // For Xml and BsiAuthLog the reported length includes 4 extra bytes, which are
                    // left out of the copy; e.g. 1004 becomes 1000.
                    size -= 4;
                }

                data = new byte[size];
                System.Runtime.InteropServices.Marshal.Copy(p, data, 0, size);
            }
            finally
            {
                // Libère le handle de la ressource si l'API n'a pas fait plante.
                GX_PARM_GLOBALREALLOC freeParm = new GX_PARM_GLOBALREALLOC();
                // The module-owned output buffer is released through a realloc to size 0, and this
                // also runs when the call or the copy throws.
                freeParm.Buffer = System.Runtime.InteropServices.Marshal.ReadIntPtr(parm.Buffer);
                freeParm.Size = 0;
                GX_CALL.CallDirect(Calls.GLOBALREALLOC, freeParm);

                // Libère la mémoire réservée
                System.Runtime.InteropServices.Marshal.FreeHGlobal(parm.Buflen);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(parm.Buffer);
            }                       
            return new BinData(data);
        }

		/// <summary>
		/// Opérateur de CONCATENATION des documents... permet de merger des documents entre eux ... simples additions
		/// </summary>
		/// <param name="one">Réference du premier document... de base.</param>
		/// <param name="other">Réfrence du second document.</param>
		/// <returns></returns>
		public static Document operator + (Document one, Document other)
		{
			PR_PARM_PRAPI_MERGEDOCUMENTS parm;
			parm = new PR_PARM_PRAPI_MERGEDOCUMENTS();

			// Test la validité des paramètres
			if (one == null || one.Variant == null) return other;
			if (other == null || other.Variant == null) return one;

			parm.Doc1     = one.Variant._variant;
			parm.Doc2     = other.Variant._variant;
			parm.Relation = 0;

			parm = (PR_PARM_PRAPI_MERGEDOCUMENTS)one.ApiHandle.Call(0x200800c8, parm);
			
			// A zero result handle means nothing new was produced; one is then returned as is.
			if ((parm.NDoc._variant != IntPtr.Zero)) 
				return new Document(one.ApiHandle, new Util.Variant(parm.NDoc));
			else
				return one;
		}


        public List<FieldCompare> GetFieldCompareList()
        {            
            List<FieldCompare> l = new List<FieldCompare>();

            // Lit le document
			int[] b;
            try
            {                
                b = this.Variant.member(-805306356).ToIntArray();
            }
            catch (Exceptions.General)
            {
                // Si le document n'a pas de champs... simplement rend la liste vide.
                return l;
            }

            // Construction des codes de comparaison.
            FieldCompare q;

            // Itère les champs dans le document
			for (int i = 0; i < b.Length - 2; i+=3)
			{
                q            = new FieldCompare();
                q.field1.Code = b[i];
                q.field2.Code = b[i + 1];
                q.confidence = b[i + 2];
                l.Add(q);
            }
            return l;
        }
    }
}
