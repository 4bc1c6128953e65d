// Stand-in for MonoTorrent's bencoding: reads the bencoded data of a .torrent file.
using System.Collections.Generic;
using System.Text;

namespace MonoTorrent.Common {
  /// <summary>
  /// Reads bencoded values: integers as long, strings as byte[], lists as List&lt;object&gt; and
  /// dictionaries as Dictionary&lt;string, object&gt;. Remembers where the top-level "info" value lies.
  /// </summary>
  internal class BencodeReader {
    private readonly byte[] m_data;
    private int m_pos;
    private int m_depth;

    public int InfoStart { get; private set; } = -1;
    public int InfoEnd { get; private set; } = -1;

    public BencodeReader(byte[] data) {
      m_data = data;
    }

    public object ReadValue() {
      byte c = Peek();
      if (c == 'i') {
        m_pos++;
        return ReadNumber('e');
      }
      if (c == 'l') {
        m_pos++;
        var list = new List<object>();
        while (Peek() != 'e')
          list.Add(ReadValue());
        m_pos++;
        return list;
      }
      if (c == 'd') {
        m_pos++;
        m_depth++;
        var dict = new Dictionary<string, object>();
        while (Peek() != 'e') {
          string key = Encoding.UTF8.GetString(ReadString());
          int start = m_pos;
          dict[key] = ReadValue();
          if (m_depth == 1 && key == "info") {
            InfoStart = start;
            InfoEnd = m_pos;
          }
        }
        m_depth--;
        m_pos++;
        return dict;
      }
      return ReadString();
    }

    private byte Peek() {
      if (m_pos >= m_data.Length)
        throw new TorrentException("Unexpected end of bencoded data");
      return m_data[m_pos];
    }

    private byte[] ReadString() {
      long length = ReadNumber(':');
      if (length < 0 || length > m_data.Length - m_pos)
        throw new TorrentException("Bad bencoded string length at byte " + m_pos);
      var bytes = new byte[length];
      System.Array.Copy(m_data, m_pos, bytes, 0, length);
      m_pos += (int)length;
      return bytes;
    }

    private long ReadNumber(char terminator) {
      int start = m_pos;
      bool negative = Peek() == '-';
      if (negative)
        m_pos++;
      long value = 0;
      while (Peek() != terminator) {
        byte digit = m_data[m_pos++];
        if (digit < '0' || digit > '9')
          throw new TorrentException("Bad bencoded number at byte " + start);
        value = checked(value * 10 + (digit - '0'));
      }
      if (m_pos == start + (negative ? 1 : 0))
        throw new TorrentException("Bad bencoded number at byte " + start);
      m_pos++;
      return negative ? -value : value;
    }
  }
}
