using System;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace Org.Melrotor.MisaTo.Verificador
{
	/// <summary>
	/// Interpreta el blobl entre las cabeceras BEGIN y END,
	/// y deja transparente las cabeceras. Esto se usa para poder
	/// manejar de forma uniforme certificados DER y PEM.
	/// El objetivo de usar un stream es evitar que todo el fichero se lea
	/// </summary>
	public class PemStreamReader : Stream
	{
		/// <summary>
		/// Aunque los ficheros se leen con un Stream que soporta funcionadades de un BufferedStream
		/// se le envuelve aqui en otro para que el Readline lea de stream de uno en uno (despues de -----BEGIN)
		/// Asi que se usa un buffer de mall sz para acumular el buffer procesado.
		/// </summary>
		private const int MAX_BUFFER = 160;

		/// <summary>
		/// Maximo numero de lineas permitido entre el comienzo y
		/// la cabecera BEGIN. Si se encuentran mas sin encontrar BEGIN se para
		/// </summary>
		private const long PEM_MAX_LINE = 1000;

		/// <summary>
		/// El buffer de entrada
		/// </summary>
		private byte[] bufferIn = new byte[MAX_BUFFER];

		/// <summary>
		/// El buffer de salida
		/// </summary>
		private byte[] bufferOut = new byte[MAX_BUFFER];

		/// <summary>
		/// El buffer sin desplazamientos
		/// </summary>
		private Stream unbufferedStream = null;

		/// <summary>
		/// El buffer de paso
		/// </summary>
		private Stream stream = null;

		/// <summary>
		/// Positiva si estamos parados
		/// </summary>
		private bool isStop() { if (stream == null) return true; else return false; }

		/// <summary>
		/// Ya se ha liedo el final de stream
		/// </summary>
		private bool endReached = false;

		/// <summary>
		/// Ya se le ha indicado al caller que se ha llegado al final
		/// </summary>
		private bool endNotified = false;

		/// <summary>
		/// Numero de bytes procesados del buffer
		/// </summary>
		private int readed = 0;

		/// <summary>
		/// Posicion actual en el buffer de entrada
		/// </summary>
		private int offsetIn = 0;

		/// <summary>
		/// Posicion del siguiente byte a entregar del buffer de salida
		/// </summary>
		private int pendingOut = 0;

		/// <summary>
		/// Numero de bytes validos en el buffer de salida
		/// </summary>
		private int offsetOut = 0;

		/// <summary>
		/// Maximo de lineas a descartar antes de BEGIN
		/// </summary>
		private long pem_max_line;

		/// <summary>
		/// Aun no se ha encontrado BEGIN
		/// </summary>
		private bool beforeBegin;

		/// <summary>
		/// Se ha encontrado BEGIN pero aun no END
		/// </summary>
		private bool beforeEnd;

		/// <summary>
		/// Lineas descartadas antes de BEGIN
		/// </summary>
		private long lines_processed_before;

		private Regex beginS;
		private Regex endS;

		private bool True = true;

		public override bool CanRead { get { return true; } }

		public override bool CanSeek { get { return false; } }

		public override bool CanWrite { get { return false; } }

		public override void Flush()
		{
			throw new NotImplementedException();
		}

		public override long Length
		{
			get { throw new NotImplementedException(); }
		}

		public override long Position
		{
			get
			{
				return -1;
			}
			set
			{
				throw new NotImplementedException();
			}
		}

		public override int ReadTimeout
		{
			get
			{
				return base.ReadTimeout;
			}
			set
			{
				base.ReadTimeout = value;
			}
		}

		public override bool CanTimeout
		{
			get
			{
				return stream.CanTimeout;
			}
		}

		/// <summary>
		/// Lee una liena
		/// </summary>
		private int ReadLine(Stream s, byte[] buffer, int offset, int count)
		{
			// The room left in the buffer after offset must hold count bytes, or the copy below
			// would run past its end.
			if (buffer.Length - offset < count) throw new InternalBufferOverflowException();
			int maxCount = count;

			byte readedByte;
			int pos = 0;


			// Mueve el offset de rpoceso
			int tmpOffset = offset;

			// Reads one byte at a time so nothing after the newline is taken from the stream; the
			// next call starts exactly at the next line.
			do
			{
				int i = s.ReadByte();
				if (i == -1) break;
				readedByte = (byte)i;
				buffer[tmpOffset++] = readedByte;
				pos++;

			} while (pos < maxCount && (readedByte != 0xa));


			// The count includes the trailing newline byte when one was read; 0 means the stream
			// was already at its end.
			return pos;
		}

		/// <summary>
		/// Este fichero PEM  se comporta como un Stream de procesado es decir
		/// que un Stream puede servifr este por el principio y final a un
		/// consumidor de un stream que entiende Base64Encoded.
		/// En este caso el Stream a leer va a desprecia las cabeceras del PEM
		/// y lo deja igual que para un DER.
		/// Esto es necesario porque el parseador de certificados usa el stream
		/// para inicializarse en forma Der puede que si se usa el procesado
		/// de Base64 el propioc Stream detecte su cabecera interna.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// A read after end was reported returns 0 again, as a stream does at its end.
			if (endNotified) return 0;
			if (endReached)
			{
				if (!endNotified)
				{
					// Data still waiting in the output buffer is delivered before the end is
					// reported.
					if (offsetOut == 0 || pendingOut >= offsetOut)
					{
						endNotified = true;
						return 0;
					}
				}
			}

			// Checks the caller's buffer size before any byte is written, so a short buffer fails
			// without partial output.
			if (buffer.Length - offset < count) throw new InternalBufferOverflowException();
			if (count <= 0) throw new ArgumentException();

			int totalCount = 0;

			do
			{
				// Lee todo lo pendiente
				// Solo se lee una vez pq se 
				// tiene que cuadrar con el offsetIn
				if (pendingOut < offsetOut)
				{
					// Copies at most what the caller asked for; the rest stays in bufferOut for
					// the next call.
					int n = Math.Min(count, offsetOut - pendingOut);
					for (int i = 0; i < n; i++) buffer[offset++] = bufferOut[pendingOut++];

					count -= n;
					totalCount += n;
				}

				// Stops once the request is filled or the END line or the stream end has been
				// seen.
				if (count == 0 || endReached) break;

				// El buffer de salida se marca como vacio
				offsetOut = 0;
				pendingOut = 0;

				// Numero de caracteres en el buffer de entrada
				int bytesInBufferIn = 0;

				// Lee todo lo que puede en el buffer de entrada si no se ha llegado al final
				if ((offsetIn + bytesInBufferIn) < bufferIn.Length && !endReached)
				{
					// Each pass reads a single line, at most 160 bytes, so a longer line arrives
					// split over several passes.
					readed = ReadLine(stream, bufferIn, offsetIn + bytesInBufferIn, bufferIn.Length - offsetIn - bytesInBufferIn);
					if (readed == 0)
					{
						// Hemos llegado al final
						endReached = true;
					}
					else
					{
						bytesInBufferIn += readed;
					}
				}

				// Procesa los bytes almacenados en el bufferIn de izquierda a derecha
				string line = Encoding.ASCII.GetString(bufferIn, offsetIn, bytesInBufferIn);

				// Lines before BEGIN are counted and dropped; after PEM_MAX_LINE of them the read
				// gives 0 bytes, which the caller sees as an empty stream.
				if (beforeBegin)
				{
					// Puede que haya contenido previo a las cabeceras. Estamos en la fase de descartarlo

					// Chequea fin de contenido previo
					Match beginMatch = beginS.Match(line);
					if (beginMatch.Success)
					{
						// Todo delate en adelante
						beforeBegin = false;
						beforeEnd = true;
					}
					else
					{
						// Uno mas de la descartable
						lines_processed_before++;
						// With the limit at 1000, the 1001st line without a BEGIN header ends the
						// read.
						if (lines_processed_before > pem_max_line)
						{
							// No he encontrado el mínimo en todo el fichero
							// Se supone que solo debe haber contenido previo
							// escsaso. Una linea en blanco y punto
							totalCount = 0;
							break;
						}
					}
				}
				else if (beforeEnd)
				{
					// Ahora se busca el final de fichero
					// y el contenido a guardar
					Match endMatch = endS.Match(line);
					// The END header ends the output; its own bytes and anything after it are
					// never delivered.
					if (endMatch.Success)
					{
						beforeEnd = false;
						// Aqui ha finalizado el contenido util
						endReached = true;
					}
					else
					{
						// Copiamos al buffer de salida para que lo pille el siguiente read

						for (int i = offsetIn; i < bytesInBufferIn; i++) bufferOut[i] = bufferIn[offsetIn + i];
						// offsetOut marks how many bytes of this line are ready; pendingOut was
						// reset to 0 above, so the next pass starts delivering from the start of
						// bufferOut.
						offsetOut = bytesInBufferIn;
					}
				}


			} while (True);


			// Returning 0 marks the end as notified, so any later call returns 0 at once.
			if (totalCount == 0) endNotified = true;

			return totalCount;
		}

		/// <summary>
		/// El seeker no esta soportado ni habilitado
		/// </summary>
		public override long Seek(long offset, SeekOrigin origin)
		{
			return -1;
		}

		public override void SetLength(long value)
		{

		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			throw new IOException("Reader no soporta escritura");
		}

		public override void Close()
		{
			stream.Close();
		}

		public PemStreamReader(Stream reader, string type)
		{
			beforeBegin = true;
			pem_max_line = PEM_MAX_LINE;
			lines_processed_before = 0;

			// The type is upper-cased into the header, so "certificate" matches "-----BEGIN
			// CERTIFICATE-----". Multiline lets ^ and $ match around the line's newline, and \r?
			// takes the carriage return of a Windows line end.
			beginS = new Regex("^-----BEGIN " + type.ToUpper() + "-----\r?$", RegexOptions.Multiline);
			endS = new Regex("^-----END " + type.ToUpper() + "-----\r?$", RegexOptions.Multiline);

			unbufferedStream = reader;
			// ReadLine asks for single bytes, so this wrapper avoids one call on the underlying
			// stream per byte.
			stream = new BufferedStream(unbufferedStream, 8096);

			endReached = false;
			endNotified = false;

			// No hay nada pendiente a la salida
			pendingOut = 0;
		}
	}
}
